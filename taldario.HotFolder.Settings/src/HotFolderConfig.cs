/*
 * Describes one hot folder. It holds the folder path, name and printer, a filter list with a mode
 * choosing no filter, exclude or restrict, and a FileMover choice plus path for source files and
 * for unprintable files. It reads and writes these values as strings in a Data store under a
 * caller-given key prefix. The filter list is kept as numbered sub-keys plus a count. Each scalar
 * key falls back to its default when reading it fails, and Copy, Equals and ToString cover every
 * property, including the filter list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using taldario.DataStorage;
using taldario.DataStorage.Storage;

namespace taldario.HotFolder.Settings
{
    /// <summary>
    /// Stored and read by member name, so renaming a member makes existing stored values fail to
    /// parse and fall back to the property's default.
    /// </summary>
    public enum FileMover
    {
        DoNothing,
        MoveToLocation,
        Trash,
        Subfolder
    }

    /// <summary>
    /// Saved and read by name like FileMover. NoFilter is used when the stored name is missing or
    /// unknown.
    /// </summary>
    public enum FilterOption
    {
        NoFilter,
        Exclude,
        Restrict
    }
    public class HotFolderConfig
    {
        // Beschreibung der Variablen
        public List<String> Filter { get; set; }
        public FilterOption FilterOption { get; set; }
        public String HotFolderPath { get; set; }
        public String Name { get; set; }
        public String Printer { get; set; }
        public FileMover SourceFileMover { get; set; }
        public String SourceFilesPath { get; set; }
        public FileMover UnprintableFileMover { get; set; }
        public String UnprintableFilesPath { get; set; }

        /// <summary>
        /// Strings default to empty rather than null, so Equals and ToString can call methods on
        /// every string property. Source files default to Subfolder and unprintable files to
        /// DoNothing.
        /// </summary>
        private void Init()
        {
            // Setzen der Standard-Werte
            Filter = new List<String>();
            FilterOption = FilterOption.NoFilter;
            HotFolderPath = "";
            Name = "";
            Printer = "";
            SourceFileMover = FileMover.Subfolder;
            SourceFilesPath = "";
            UnprintableFileMover = FileMover.DoNothing;
            UnprintableFilesPath = "";
        }

        public HotFolderConfig()
        {
            Init();
        }

        /// <summary>
        /// The scalar properties are overwritten, but Filter entries are added to the list that is
        /// already there. Calling this on an object whose Filter is not empty therefore appends to
        /// it.
        /// </summary>
        public void ReadValues(Data data, String path)
        {
            // Für jeden Key im Dictionary wird ein try-catch-Block angelegt,
            // so dass im Fehlerfall der Standardwert gesetzt wird, der oben
            // initialisiert wurde
            try
            {
                // The count is parsed with the current culture. If it is missing or not a number,
                // the whole filter block is skipped and Filter stays as it was. Example:
                // numClasses "2" reads path+"Filter\\0\\Filter" and path+"Filter\\1\\Filter".
                Int32 numClasses = Int32.Parse(data.GetValue(path + "Filter\\numClasses"));
                for (Int32 i = 0; i < numClasses; ++i)
                {
                    // A missing or unreadable entry is skipped on its own, so later indices are
                    // still read. The list can then end up shorter than numClasses.
                    try
                    { 
                        String value = Data.UnescapeString(data.GetValue(path + "Filter\\" + i + "\\Filter"));
                            Filter.Add(value);
                    }
                    catch { }
                }
            }
            catch { }
            try
            {
                // Parsed by member name, as StoreValues writes it. An unknown or missing name
                // leaves NoFilter.
                FilterOption = (FilterOption)Enum.Parse(typeof(FilterOption),
                                                                 data.GetValue(path + "FilterOption"));
            }
            catch
            {
                FilterOption = FilterOption.NoFilter;
            }
            try
            {
                HotFolderPath = Data.UnescapeString(data.GetValue(path + "HotFolderPath"));
            }
            catch
            {
                HotFolderPath = "";
            }
            try
            {
                Name = Data.UnescapeString(data.GetValue(path + "Name"));
            }
            catch
            {
                Name = "";
            }
            try
            {
                Printer = Data.UnescapeString(data.GetValue(path + "Printer"));
            }
            catch
            {
                Printer = "";
            }
            try
            {
                // A stored number is also accepted here. A failure gives Subfolder, which is the
                // same default that Init sets.
                SourceFileMover = (FileMover)Enum.Parse(typeof(FileMover),
                                                                 data.GetValue(path + "SourceFileMover"));
            }
            catch
            {
                SourceFileMover = FileMover.Subfolder;
            }
            try
            {
                SourceFilesPath = Data.UnescapeString(data.GetValue(path + "SourceFilesPath"));
            }
            catch
            {
                SourceFilesPath = "";
            }
            try
            {
                UnprintableFileMover = (FileMover)Enum.Parse(typeof(FileMover),
                                                                 data.GetValue(path + "UnprintableFileMover"));
            }
            catch
            {
                UnprintableFileMover = FileMover.DoNothing;
            }
            try
            {
                UnprintableFilesPath = Data.UnescapeString(data.GetValue(path + "UnprintableFilesPath"));
            }
            catch
            {
                UnprintableFilesPath = "";
            }
        }

        // Schreibt die Namen und Werte in ein DataStorage
        public void StoreValues(Data data, String path)
        {
            String value;
            // Each entry is written under its index. The count is written after the loop, and
            // ReadValues reads only that many indices, so higher-numbered keys left in the store
            // are not read back.
            for (Int32 i = 0; i < Filter.Count; ++i)
            {
                value = Data.EscapeString(Filter[i]);
                data.SetValue(path + "Filter\\" + i + "\\Filter", value);
            }
            data.SetValue(path + "Filter\\numClasses", Filter.Count.ToString());

            // Enums are stored as member names, for example FileMover.Trash as "Trash". String
            // values go through EscapeString and are unescaped again in ReadValues.
            data.SetValue(path + "FilterOption", FilterOption.ToString());
            data.SetValue(path + "HotFolderPath", Data.EscapeString(HotFolderPath));
            data.SetValue(path + "Name", Data.EscapeString(Name));
            data.SetValue(path + "Printer", Data.EscapeString(Printer));
            data.SetValue(path + "SourceFileMover", SourceFileMover.ToString());
            data.SetValue(path + "SourceFilesPath", Data.EscapeString(SourceFilesPath));
            data.SetValue(path + "UnprintableFileMover", UnprintableFileMover.ToString());
            data.SetValue(path + "UnprintableFilesPath", Data.EscapeString(UnprintableFilesPath));
        }

        public HotFolderConfig Copy()
        {
            // The filter list is copied into a new List, so adding to or removing from the copy's
            // filters leaves the original's list unchanged. The other members are enums or
            // immutable strings.
            return new HotFolderConfig
            {
                Filter = new List<string>(Filter),
                FilterOption = this.FilterOption,
                HotFolderPath = this.HotFolderPath,
                Name = this.Name,
                Printer = this.Printer,
                SourceFileMover = this.SourceFileMover,
                SourceFilesPath = this.SourceFilesPath,
                UnprintableFileMover = this.UnprintableFileMover,
                UnprintableFilesPath = this.UnprintableFilesPath,
            };
        }

        // Zwei Objekte sind gleich, wenn alle Werte übereinstimmen
        public override Boolean Equals(Object o)
        {
            // Wird auf null abgefangen
            if (!(o is HotFolderConfig))
            {
                return false;
            }

            HotFolderConfig other = o as HotFolderConfig;

            // SequenceEqual depends on order: the same filters in a different order make the
            // objects unequal.
            if (!this.Filter.SequenceEqual(other.Filter))
                return false;

            if (!this.FilterOption.Equals(other.FilterOption))
                return false;

            // String properties are compared ordinally and case-sensitively, so paths differing
            // only in letter case count as different.
            if (!this.HotFolderPath.Equals(other.HotFolderPath))
                return false;
            if (!this.Name.Equals(other.Name))
                return false;
            if (!this.Printer.Equals(other.Printer))
                return false;
            if (!this.SourceFileMover.Equals(other.SourceFileMover))
                return false;
            if (!this.SourceFilesPath.Equals(other.SourceFilesPath))
                return false;
            if (!this.UnprintableFileMover.Equals(other.UnprintableFileMover))
                return false;
            if (!this.UnprintableFilesPath.Equals(other.UnprintableFilesPath))
                return false;
            return true;
        }

        // Die ToString()-Methode überschreiben
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // All filters appear on one line joined by ", ". A list holding "a" and "b" gives
            // "Filter=a, b", and an empty list gives "Filter=".
            stringBuilder.AppendLine("Filter=" + String.Join(", ", Filter));
            stringBuilder.AppendLine("FilterOption=" + FilterOption.ToString());
            stringBuilder.AppendLine("HotFolderPath=" + HotFolderPath.ToString());
            stringBuilder.AppendLine("Name=" + Name.ToString());
            stringBuilder.AppendLine("Printer=" + Printer.ToString());
            stringBuilder.AppendLine("SourceFileMover=" + SourceFileMover.ToString());
            stringBuilder.AppendLine("SourceFilesPath=" + SourceFilesPath.ToString());
            stringBuilder.AppendLine("UnprintableFileMover=" + UnprintableFileMover.ToString());
            stringBuilder.AppendLine("UnprintableFilesPath=" + UnprintableFilesPath.ToString());
            return stringBuilder.ToString();
        }

        // Darf nicht verwendet werden, da das Equals-Verhalten geändert wurde
        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
