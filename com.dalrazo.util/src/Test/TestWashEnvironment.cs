/*
 * Checks the role flags that WashEnvironment reads from the local-machine registry; it writes
 * under HKLM, so it needs rights to change that hive.
 */
using Microsoft.Win32;
using NUnit.Framework;

namespace com.dalrazo.util.Test
{
    [TestFixture]
    public class TestWashEnvironment
    {
        /// <summary>
        /// Ignored because the result depends on how the machine running the tests is set up.
        /// </summary>
        [Test, Ignore]
        public void TestIsServer()
        {
            Assert.IsTrue(WashEnvironment.IsServer());
        }
            
        [Test, Ignore]
        public void TestIsPaypoint()
        {
            Assert.IsTrue(WashEnvironment.IsPaypoint());
        }

        [Test]
        public void TestInstalledRoles()
        {
            const string SUBKEY = @"Software\VELVOVO\WashSoft";
            // Passing false means no exception when the key does not exist yet.
            Registry.LocalMachine.DeleteSubKeyTree(SUBKEY, false);
            Assert.IsFalse(WashEnvironment.IsServer());
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SUBKEY))
                {
                    Assert.IsFalse(WashEnvironment.IsServer());
                    key.SetValue("Server Installed", "TRUE");
                    key.SetValue("Workstation Installed", "true");
                    Assert.IsTrue(WashEnvironment.IsServer());
                    // IsPaypoint is false because "true" is compared exactly against "TRUE".
                    Assert.IsFalse(WashEnvironment.IsPaypoint());
                    key.SetValue("Server Installed", 1);
                    // A DWORD value of 1 is not a string, so it reads as false.
                    Assert.IsFalse(WashEnvironment.IsServer());
                }
            }
            finally
            {
                // Removes the test key even when an assertion fails.
                Registry.LocalMachine.DeleteSubKeyTree(SUBKEY);
            }
        }
    }
}
