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
        // ConfigurationManager lowercases its path and drops spaces, so the folder is lowercase.
        public static string NewSettingsPath()
        {
            string folder = Path.Combine(Path.GetTempPath(), "peltevikhubspottests");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void WritesDefaultFileWhereNoneIs()
        {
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
            item.Password = PasswordFunctions.EncryptPassword("secret");
            item.QueryFrequency = 15;
            item.Code = "code-1";
            item.AccessToken = "access-1";
            item.RefreshToken = "refresh-1";
            item.MarkAsCustomerBasedOnID = true;
            item.CloseWhenIDContains = "WON";
            item.ServiceLastRun = new DateTime(2026, 5, 4, 3, 2, 1);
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
        public void FileWithoutConfigurationEndTagLoadsAsEmptyItem()
        {
            string path = NewSettingsPath();
            ConfigurationManager manager = new ConfigurationManager(path);
            HSConfigurationItem item = new HSConfigurationItem();
            item.RefreshToken = "refresh-1";
            manager.SaveConfiguration(item);
            string text = File.ReadAllText(path);
            File.WriteAllText(path, text.Substring(0, text.IndexOf("</Configuration>")));

            HSConfigurationItem loaded = manager.LoadConfiguration();
            Assert.Null(loaded.RefreshToken);
            Assert.Empty(loaded.FormsList);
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
            RegistryManager.SetPadFilePath("/data/settings.xml");
            Assert.Equal("/data/settings.xml", RegistryManager.GetPadFilePath());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
                key.SetValue("Automic Connectivity Agent (x64)", "/opt/agent");
            Assert.Equal("/opt/agent", RegistryManager.GetActInstallationPath());
        }
    }
}
