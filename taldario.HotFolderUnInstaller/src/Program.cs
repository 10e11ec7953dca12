using taldario.HotFolder.Settings;
using taldario.HotFolder.Utils.SettingsUtil;
using taldario.PDFCreator.Utilities;
using taldario.DataStorage.Storage;

namespace taldario.HotFolderUnInstaller
{
    internal class Program
    {
        /// <summary>
        /// Each option is checked on its own, so one call can combine them; they always run in the
        /// order uninstall, backup, restore.
        /// </summary>
        private static void Main(string[] args)
        {
            var commandLine = new CommandLineParser(args);

            if (commandLine.HasArgument("uninstall"))
                RemoveAllHotFolders();

            // Runs after the uninstall step when both are given, so the backup then holds the
            // cleared settings rather than the configured folders.
            if (commandLine.HasArgument("backup"))
                BackUpSettingsToFile(commandLine.GetArgument("backup"));

            if (commandLine.HasArgument("restore"))
                RestoreSettingsFromFile(commandLine.GetArgument("restore"));
        }

        private static void RestoreSettingsFromFile(string filePath)
        {
            var settingsUtility = new SettingsManager();
            settingsUtility.Settings = new Settings(new IniStorage());
            var newSettings = new Settings(new IniStorage());
            // The file is read through the manager's upgrade routine, so a backup in an older
            // format is converted before it is saved. A backup that cannot be read leaves the
            // current settings as they are.
            if (newSettings.LoadData(filePath, settingsUtility.UpgradeSettings))
                settingsUtility.SaveSettings(newSettings);
        }

        private static void BackUpSettingsToFile(string filePath)
        {
            var settingsUtility = new SettingsManager();
            settingsUtility.LoadSettings();
            settingsUtility.Settings.SaveData(new IniStorage(), filePath);
        }

        private static void RemoveAllHotFolders()
        {
            var settingsUtility = new SettingsManager();
            settingsUtility.LoadSettings();
            // A fresh settings object on the same storage is saved, replacing all configured hot
            // folders.
            var newSettings = new Settings(settingsUtility.Storage);
            settingsUtility.SaveSettings(newSettings);
        }
    }
}
