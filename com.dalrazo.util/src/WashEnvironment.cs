/*
 * Reports which roles are installed by reading string values from a fixed key under HKLM. A value
 * counts as set only when it is a registry string equal to "TRUE", case included. A missing key or
 * value, another value kind, or any error while reading gives false.
 */
using System;
using Microsoft.Win32;

namespace com.dalrazo.util
{
    /// <summary>
    /// Util class that can be used to determine Wash environment.
    /// </summary>
    public static class WashEnvironment
    {
        private static bool CheckRegistry(string valueName)
        {
            using (RegistryKey IndySub = Registry.LocalMachine.OpenSubKey(@"Software\VELVOVO\WashSoft"))
            {
                if (IndySub == null)
                {
                    return false;
                }

                try
                {
                    // GetValueKind throws when the value is missing, which the catch below turns
                    // into false.
                    return IndySub.GetValueKind(valueName) == RegistryValueKind.String
                                    ? (string)IndySub.GetValue(valueName) == "TRUE"
                                    : false;
                }
                catch (Exception)
                {
                    return false;
                }

            }
        }

        public static bool IsServer()
        {
            return CheckRegistry("Server Installed");
        }

        public static bool IsPaypoint()
        {
            return CheckRegistry("Workstation Installed");
        }

    }
}
