/*
 * Reads IOptions settings from one key under HKEY_LOCAL_MACHINE and falls back to defaults when
 * the key or a value is missing. ReportDirectory can also be written, and the key is created if
 * needed. UseSubfolders is fixed at true.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace com.dalrazo.email.Option
{
	public class RegistryOptions : IOptions
	{
		private const string SUBKEY = @"SOFTWARE\VELVOVO\E-View";
		private const string SAVEFILESDIR = "SaveFilesDir";
		private const string DEBUG = "Debug";

		static private string GetValue(string key, string defaultValue)
		{
			using (RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(SUBKEY))
			{
				if (rootKey == null)
				{
					return defaultValue;
				}

				// The default is also returned when the key exists but the value does not. A
				// stored value of a non-string type makes the cast throw.
				return (string)rootKey.GetValue(key, defaultValue);
			}
		}

		#region IOptions Members

		public string ReportDirectory
		{
			get
			{
				// The default is a folder under the user's documents.
				string defaultDestination = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"VELVOVO\E-View\Mail Attachments");
				return GetValue(SAVEFILESDIR, defaultDestination);
			}
			set
			{
				RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(SUBKEY, true);
				if (rootKey == null)
				{
					rootKey = Registry.LocalMachine.CreateSubKey(SUBKEY);
				}
				rootKey.SetValue(SAVEFILESDIR, value);
				rootKey.Close();
			}
		}

		public bool IsDebug
		{
			// The stored text must parse as a bool, for example "True" or "false"; any other text
			// makes Boolean.Parse throw.
			get { return Boolean.Parse(GetValue(DEBUG, "false")); }
		}

		public bool UseSubfolders
		{
			get { return true; }
		}

		#endregion IOptions Members
	}
}
