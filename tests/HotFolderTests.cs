/*
 * Tests the hot folder settings: writing and reading an INI file with escaped and malformed
 * values, upgrading stored versions, and parsing the command line. One test starts the built
 * program under mono with a temporary home folder, then checks backup, uninstall and restore
 * through the settings file under that home. Each test instance works in its own new folder from
 * TestFiles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using taldario.DataStorage;
using taldario.DataStorage.Storage;
using taldario.HotFolder.Settings;
using taldario.HotFolder.Utils.SettingsUtil;
using Xunit;

namespace Tests
{
    public class HotFolderTests
    {
        private readonly string folder = TestFiles.NewFolder();

        /// <summary>
        /// Two configurations, one with a name holding " = " and one with a filter holding a
        /// newline, both values that must survive INI escaping. A new object is built on each call,
        /// so comparisons always use an untouched copy.
        /// </summary>
        private static Settings TwoHotFolders()
        {
            var settings = new Settings(new IniStorage());
            settings.GeneralSettings.Language = "Deutsch";
            settings.GeneralSettings.LoggingLevel = LoggingLevel.Debug;
            settings.HotFolderConfigs.Add(new HotFolderConfig { Name = "Invoices = 2024", HotFolderPath = @"C:\Hot\Invoices", FilterOption = FilterOption.Restrict, Filter = new List<string> { "*.pdf", "line\nbreak" } });
            settings.HotFolderConfigs.Add(new HotFolderConfig { Name = "Scans", SourceFileMover = FileMover.Trash, Filter = new List<string> { "*.tmp" } });
            return settings;
        }

        /// <summary>
        /// Runs HotFolderUnInstaller as a user does, with its settings in the given home folder.
        /// </summary>
        private int RunProgram(string home, string arguments)
        {
            // Runs the assembly that contains SettingsManager under mono, followed by the
            // arguments.
            var start = new ProcessStartInfo("mono", typeof(SettingsManager).Assembly.Location + " " + arguments) { UseShellExecute = false };
            // HOME is replaced and XDG_CONFIG_HOME removed so the program finds its settings under
            // home/.config, where the test placed them.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static Settings Load(string file)
        {
            var settings = new Settings(new IniStorage());
            Assert.True(settings.LoadData(file));
            return settings;
        }

        [Fact]
        public void BackupUninstallAndRestore()
        {
            string home = Path.Combine(folder, "home"), backup = Path.Combine(folder, "backup.ini");
            string current = Path.Combine(home, ".config", "taldario", "HotFolder", "Settings.ini");
            Directory.CreateDirectory(Path.GetDirectoryName(current));
            Assert.True(TwoHotFolders().SaveData(current));

            Assert.Equal(0, RunProgram(home, "/backup=" + backup));
            Assert.True(TwoHotFolders().Equals(Load(backup)));

            // Option names work with either / or - and in any letter case, as /UNINSTALL and
            // -restore show.
            Assert.Equal(0, RunProgram(home, "/UNINSTALL"));
            // Uninstall leaves a settings file that still loads but holds no hot folders.
            Assert.Empty(Load(current).HotFolderConfigs);

            Assert.Equal(0, RunProgram(home, "-restore=" + backup));
            Assert.True(TwoHotFolders().Equals(Load(current)));

            // Restoring from a file that does not exist still exits with 0 and leaves the current
            // settings as they were.
            Assert.Equal(0, RunProgram(home, "/restore=" + Path.Combine(folder, "missing.ini")));
            Assert.True(TwoHotFolders().Equals(Load(current)));
        }

        [Fact]
        public void SettingsKeepEscapedValuesAndFallBackToDefaults()
        {
            string file = Path.Combine(folder, "settings.ini");
            Assert.True(TwoHotFolders().SaveData(file));
            Settings loaded = Load(file);
            Assert.Equal("line\nbreak", loaded.HotFolderConfigs[0].Filter[1]);
            Assert.Equal(@"C:\Hot\Invoices", loaded.HotFolderConfigs[0].HotFolderPath);

            // Hand-written INI with bad values. Lowercase "info" still parses, SettingsVersion=x
            // falls back to 1, an unknown FilterOption falls back to NoFilter, and a config with
            // no filter entry gets an empty list. numClasses=1 makes the loader read the single
            // section HotFolderConfigs\0.
            File.WriteAllText(file, "[GeneralSettings]\nLoggingLevel=info\nSettingsVersion=x\n[HotFolderConfigs]\nnumClasses=1\n[HotFolderConfigs\\0]\nFilterOption=Nonsense\nName=Only\n");
            loaded = Load(file);
            Assert.Equal(LoggingLevel.Info, loaded.GeneralSettings.LoggingLevel);
            Assert.Equal(1, loaded.GeneralSettings.SettingsVersion);
            Assert.Equal("Only", loaded.HotFolderConfigs[0].Name);
            Assert.Equal(FilterOption.NoFilter, loaded.HotFolderConfigs[0].FilterOption);
            Assert.Empty(loaded.HotFolderConfigs[0].Filter);

            // A missing file makes LoadData return false rather than throw.
            Assert.False(new Settings(new IniStorage()).LoadData(Path.Combine(folder, "missing.ini")));
        }

        [Fact]
        public void UpgradeBringsOldBackupsToTheCurrentVersionAndRefusesNewerOnes()
        {
            var manager = new SettingsManager();
            Data data = Data.CreateDataStorage();
            // An empty store is treated as the oldest version and stamped with SettingsVersion 1.
            manager.UpgradeSettings(data);
            Assert.Equal("1", data.GetValue("GeneralSettings\\SettingsVersion"));

            string file = Path.Combine(folder, "newer.ini");
            File.WriteAllText(file, "[GeneralSettings]\nSettingsVersion=2\nLanguage=Deutsch\n");
            var settings = new Settings(new IniStorage());
            // Version 2 is newer than the upgrade accepts, so LoadData returns false and Language
            // keeps its default English instead of the file's Deutsch.
            Assert.False(settings.LoadData(file, manager.UpgradeSettings));
            Assert.Equal("English", settings.GeneralSettings.Language);
        }

        [Fact]
        public void CommandLineNamesIgnoreCase()
        {
            // The slash and the space inside the value survive because everything after = is the
            // value. A flag without = gives "", a word without / or - is not an argument, and an
            // unknown name gives null.
            var commandLine = new taldario.PDFCreator.Utilities.CommandLineParser(new[] { "/Backup=/tmp/a b.ini", "-uninstall", "stray" });
            Assert.True(commandLine.HasArgument("backup"));
            Assert.Equal("/tmp/a b.ini", commandLine.GetArgument("BACKUP"));
            Assert.Equal("", commandLine.GetArgument("Uninstall"));
            Assert.False(commandLine.HasArgument("stray"));
            Assert.Null(commandLine.GetArgument("restore"));
        }
    }
}
