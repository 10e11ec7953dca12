/*
 * Holds the application-wide options: language, logging level, settings version and the
 * start-with-Windows flag. It moves them to and from a Data store as strings, under keys built
 * from a prefix the caller gives. The constructor sets the defaults. ReadValues restores a key's
 * default when reading that key fails, so a partly broken store still gives a usable object.
 * StoreValues and ReadValues use the same key names and text formats. Copy, Equals and ToString
 * each cover all four properties.
 */
using taldario.DataStorage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace taldario.HotFolder.Settings
{
    public class GeneralSettings
    {
        // Beschreibung der Variablen
        public string Language { get; set; }
        public LoggingLevel LoggingLevel { get; set; }
        public Int32 SettingsVersion { get; set; }
        public Boolean StartWithWindows { get; set; }

        private void Init()
        {
            // Setzen der Standard-Werte
            Language= "English";
            LoggingLevel = LoggingLevel.Info;
            SettingsVersion = 1;
            StartWithWindows = false;
        }

        public GeneralSettings()
        {
            Init();
        }

        /// <summary>
        /// The prefix is put unchanged in front of each key, so callers pass it with a trailing
        /// separator: "GeneralSettings\\" gives "GeneralSettings\\Language". A failure on one key
        /// resets only that property to its default, and the remaining keys are still read.
        /// </summary>
        public void ReadValues(Data data, String path)
        {
            // Für jeden Key im Dictionary wird ein try-catch-Block angelegt,
            // so dass im Fehlerfall der Standardwert gesetzt wird, der oben
            // initialisiert wurde
            try
            {
                Language = Data.UnescapeString(data.GetValue(path + "Language"));
            }
            catch
            {
                Language= "English";
            }
            try
            {
                // Enum.Parse matches the stored member name case-sensitively and also accepts a
                // number, so "Debug" and "1" both give LoggingLevel.Debug. An unknown name throws
                // and falls back to Info.
                LoggingLevel = (LoggingLevel)Enum.Parse(typeof(LoggingLevel),
                                                                 data.GetValue(path + "LoggingLevel"));
            }
            catch
            {
                LoggingLevel = LoggingLevel.Info;
            }
            try
            {
                // Read with the invariant culture to match the format StoreValues writes.
                SettingsVersion = Int32.Parse(data.GetValue(path + "SettingsVersion"), CultureInfo.InvariantCulture);
            }
            catch
            {
                SettingsVersion = 1;
            }
            try
            {
                // Boolean.Parse accepts "True" or "false" in any letter case, which covers the
                // "True"/"False" that StoreValues writes. Anything else, such as "1", throws and
                // leaves false.
                StartWithWindows = Boolean.Parse(data.GetValue(path + "StartWithWindows"));
            }
            catch
            {
                StartWithWindows = false;
            }
        }

        // Schreibt die Namen und Werte in ein DataStorage
        public void StoreValues(Data data, String path)
        {
            // Only Language goes through EscapeString, and ReadValues unescapes only Language to
            // match. The enum is written by member name, so LoggingLevel.Info becomes "Info".
            data.SetValue(path + "Language", Data.EscapeString(Language));
            data.SetValue(path + "LoggingLevel", LoggingLevel.ToString());
            data.SetValue(path + "SettingsVersion", SettingsVersion.ToString(CultureInfo.InvariantCulture));
            data.SetValue(path + "StartWithWindows", StartWithWindows.ToString());
        }

        public GeneralSettings Copy()
        {
            // Every property is a value type or an immutable string, so this member-wise copy does
            // not share any changeable state with the original.
            return new GeneralSettings { Language = this.Language,
                                         LoggingLevel = this.LoggingLevel,
                                         SettingsVersion = this.SettingsVersion,
                                         StartWithWindows = this.StartWithWindows };
        }

        // Zwei Objekte sind gleich, wenn alle Werte übereinstimmen
        public override Boolean Equals(Object o)
        {
            // Wird auf null abgefangen
            if (!(o is GeneralSettings))
            {
                return false;
            }

            GeneralSettings other = o as GeneralSettings;

            // Properties are compared in turn and the first mismatch ends the check. The string
            // comparison is ordinal and case-sensitive.
            if (!this.Language.Equals(other.Language))
                return false;
            if (!this.LoggingLevel.Equals(other.LoggingLevel))
                return false;
            if (!this.SettingsVersion.Equals(other.SettingsVersion))
                return false;
            if (!this.StartWithWindows.Equals(other.StartWithWindows))
                return false;
            return true;
        }

        // Die ToString()-Methode überschreiben
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Writes one "Name=value" line per property, and each line ends in a line break.
            stringBuilder.AppendLine("Language=" + this.Language.ToString());
            stringBuilder.AppendLine("LoggingLevel=" + this.LoggingLevel.ToString());
            stringBuilder.AppendLine("SettingsVersion=" + this.SettingsVersion.ToString());
            stringBuilder.AppendLine("StartWithWindows=" + this.StartWithWindows.ToString());
            return stringBuilder.ToString();
        }

        // Darf nicht verwendet werden, da das Equals-Verhalten geändert wurde
        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
