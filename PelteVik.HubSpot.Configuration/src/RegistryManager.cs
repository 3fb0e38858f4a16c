/*
 * Reads and writes the registry value naming the PMail pad file under the local machine hive, and
 * reads an install location from an uninstall entry, falling back to an empty string when lookups
 * fail.
 */
using Microsoft.Win32;

namespace PelteVik.HubSpot.Configuration
{
    public class RegistryManager
    {
        #region Public Functions

        /// <summary>
        /// Retrives the file path of the PMail pad file.
        /// </summary>
        public static string GetPadFilePath()
        {
            RegistryKey _LocalMachine = Registry.LocalMachine;
            RegistryKey _Wow64Key = _LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Isode\\M-Switch\\PMail\\Pads");
            // The path without Wow6432Node wins; the 32-bit view is used only when it is absent.
            RegistryKey _Key = _LocalMachine.OpenSubKey("SOFTWARE\\Isode\\M-Switch\\PMail\\Pads") ?? _Wow64Key;
            if (_Key == null)
            {
                return "";
            }

            try
            {
                // A non-string value throws on the cast and yields ""; a missing value returns
                // null.
                return (string)_Key.GetValue("File");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Sets the file path of the PMail pad file.
        /// </summary>
        public static void SetPadFilePath(string strFilePath)
        {
            RegistryKey _Key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Isode\\M-Switch\\PMail\\Pads");
            _Key.SetValue("File", strFilePath);
            _Key.Close();
        }

        public static string GetActInstallationPath()
        {
            // GetValue returns null when the key is missing and "" when only the value is missing,
            // so ?? covers both.
            return (string)Registry.GetValue(Registry.LocalMachine.Name + "\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Automic Connectivity Agent (x64)", "InstallLocation", "") ?? "";
        }
        #endregion
    }
}
