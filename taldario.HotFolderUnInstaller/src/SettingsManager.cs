using System;
using System.Globalization;
using System.IO;
using taldario.DataStorage;
using taldario.DataStorage.Storage;
using taldario.HotFolder.Settings;

namespace taldario.HotFolder.Utils.SettingsUtil
{
    /// <summary>
    /// Keeps the hot folder settings in one ini file in the user's application data folder.
    /// </summary>
    public class SettingsManager
    {
        public IStorage Storage { get; } = new IniStorage();

        public Settings.Settings Settings { get; set; }

        public static string SettingsFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "taldario", "HotFolder", "Settings.ini");
            }
        }

        public SettingsManager()
        {
            Settings = new Settings.Settings(Storage);
        }

        /// <summary>
        /// A missing or unreadable file leaves the defaults.
        /// </summary>
        public void LoadSettings()
        {
            Settings = new Settings.Settings(Storage);
            Settings.LoadData(SettingsFile);
        }

        public void SaveSettings(Settings.Settings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            if (!settings.SaveData(Storage, SettingsFile))
                throw new IOException("The settings could not be written to " + SettingsFile);
            Settings = settings;
        }

        /// <summary>
        /// Brings data read from a backup to the current settings version. A backup without a
        /// version predates versioning (0) and needs nothing but the number; one newer than this
        /// program cannot be read and throws, so the load fails.
        /// </summary>
        public void UpgradeSettings(Data data)
        {
            int current = new GeneralSettings().SettingsVersion;
            string key = "GeneralSettings\\SettingsVersion";
            int version;
            try
            {
                version = Int32.Parse(data.GetValue(key), CultureInfo.InvariantCulture);
            }
            catch
            {
                version = 0;
            }
            if (version > current)
                throw new InvalidOperationException("Settings version " + version + " is newer than " + current + ".");
            data.SetValue(key, current.ToString(CultureInfo.InvariantCulture));
        }
    }
}
