/*
 * Checks ConfigurationManager, PasswordFunctions and RegistryManager against real files and
 * registry keys. Each settings test takes its own uniquely named file in one shared temp folder,
 * so no test reads another's file. The registry test deletes and rewrites keys under
 * HKEY_LOCAL_MACHINE, and it reads back only the values it has just written itself.
 */
using System;
using System.IO;
using Microsoft.Win32;
using PelteVik.HubSpot.Configuration;
using PelteVik.HubSpot.Structures;
using Xunit;

// The tests share the registry, the environment and the log file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelteVik.HubSpot.Tests
{
    public class ConfigurationTests
    {
        // A folder name with a space, as Windows' own folders have; ConfigurationManager
        // lowercases its path, so the folder is lowercase.
        public static string NewSettingsPath()
        {
            string folder = Path.Combine(Path.GetTempPath(), "peltevik hubspot tests");
            Directory.CreateDirectory(folder);
            // Only the folder is created here. The file name is a fresh Guid, so every call gives
            // a path where no file exists yet.
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void WritesDefaultFileWhereNoneIs()
        {
            // No file exists at this path yet, so LoadConfiguration must write one and return its
            // defaults.
            string path = NewSettingsPath();
            HSConfigurationItem item = new ConfigurationManager(path).LoadConfiguration();
            Assert.True(File.Exists(path));
            Assert.Equal(5, item.QueryFrequency);
            Assert.Equal("", item.RefreshToken);
            Assert.False(item.MarkAsCustomerBasedOnID);
            Assert.Equal(default(DateTime), item.ServiceLastRun);
        }

        [Fact]
        public void SaveThenLoadGivesBackEverySetting()
        {
            string path = NewSettingsPath();
            HSConfigurationItem item = new HSConfigurationItem();
            item.ActDatabasePath = "/data/act.pad";
            item.UserName = "sales";
            // The password is compared only after decoding, so the test holds however
            // EncryptPassword formats its output.
            item.Password = PasswordFunctions.EncryptPassword("secret");
            item.QueryFrequency = 15;
            item.Code = "code-1";
            item.AccessToken = "access-1";
            item.RefreshToken = "refresh-1";
            item.MarkAsCustomerBasedOnID = true;
            item.CloseWhenIDContains = "WON";
            // DateTime equality compares ticks and ignores Kind, so the saved file must keep this
            // whole-second time exactly but may drop its Kind.
            item.ServiceLastRun = new DateTime(2026, 5, 4, 3, 2, 1);
            // Both forms get the same field names, and the checks read the second form, so the
            // order of the list and each form's own names must survive the file.
            foreach (string name in new[] { "Contact us", "Demo" })
            {
                MappedForm form = new MappedForm();
                form.Name = name;
                form.guid = name + "-guid";
                form.FieldNames.Add("firstname", "First Name");
                form.FieldNames.Add("email", "E-mail");
                item.FormsList.Add(form);
            }
            item.ContactPropertiesList.FieldNames.Add("company", "Company Name");
            item.ContactPropertiesList.FieldNames.Add("phone", "Phone");

            ConfigurationManager manager = new ConfigurationManager(path);
            manager.SaveConfiguration(item);
            HSConfigurationItem loaded = manager.LoadConfiguration();

            Assert.Equal("/data/act.pad", loaded.ActDatabasePath);
            Assert.Equal("sales", loaded.UserName);
            Assert.Equal("secret", PasswordFunctions.DecyrptPassword(loaded.Password));
            Assert.Equal(15, loaded.QueryFrequency);
            Assert.Equal("code-1", loaded.Code);
            Assert.Equal("access-1", loaded.AccessToken);
            Assert.Equal("refresh-1", loaded.RefreshToken);
            Assert.True(loaded.MarkAsCustomerBasedOnID);
            Assert.Equal("WON", loaded.CloseWhenIDContains);
            Assert.Equal(item.ServiceLastRun, loaded.ServiceLastRun);
            Assert.Equal(2, loaded.FormsList.Count);
            Assert.Equal("Demo", loaded.FormsList[1].Name);
            Assert.Equal("Demo-guid", loaded.FormsList[1].guid);
            Assert.Equal(item.FormsList[1].FieldNames, loaded.FormsList[1].FieldNames);
            Assert.Equal(item.ContactPropertiesList.FieldNames, loaded.ContactPropertiesList.FieldNames);
        }

        [Fact]
        public void LoadErrorReachesTheCaller()
        {
            string path = NewSettingsPath();
            ConfigurationManager manager = new ConfigurationManager(path);
            HSConfigurationItem item = new HSConfigurationItem();
            item.ContactPropertiesList.FieldNames.Add("company", "Company Name");
            manager.SaveConfiguration(item);
            // The saved text holds the map entry as the key and the label joined by a tilde;
            // removing the tilde and the label leaves an entry that loading must refuse.
            File.WriteAllText(path, File.ReadAllText(path).Replace("company~Company Name", "company"));

            // ThrowsAny passes for any exception type, derived ones included, so the test fixes
            // only that the failure reaches the caller, not what kind it is.
            Assert.ThrowsAny<Exception>(() => manager.LoadConfiguration());
        }

        [Fact]
        public void PasswordDecryptsToWhatWasEncrypted()
        {
            string encrypted = PasswordFunctions.EncryptPassword("Pass word 1!");
            Assert.NotEqual("Pass word 1!", encrypted);
            Assert.Equal("Pass word 1!", PasswordFunctions.DecyrptPassword(encrypted));
        }

        [Fact]
        public void RegistryKeepsPadFilePathAndReadsInstallationPath()
        {
            // Passing false makes DeleteSubKeyTree ignore a missing key. With the native key gone,
            // the value written under Wow6432Node is what GetPadFilePath must return.
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Isode", false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Wow6432Node\\Isode\\M-Switch\\PMail\\Pads"))
                key.SetValue("File", "/data/32-bit.xml");
            Assert.Equal("/data/32-bit.xml", RegistryManager.GetPadFilePath());
            RegistryManager.SetPadFilePath("/data/settings.xml");
            Assert.Equal("/data/settings.xml", RegistryManager.GetPadFilePath());

            string uninstall = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            // With no uninstall entries the installation path is an empty string, not null; adding
            // this named entry then supplies its InstallLocation.
            Registry.LocalMachine.DeleteSubKeyTree(uninstall, false);
            Assert.Equal("", RegistryManager.GetActInstallationPath());
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(uninstall + "\\Automic Connectivity Agent (x64)"))
                key.SetValue("InstallLocation", "/opt/agent");
            Assert.Equal("/opt/agent", RegistryManager.GetActInstallationPath());
        }
    }
}
