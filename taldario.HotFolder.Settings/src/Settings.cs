/*
 * Holds the whole configuration, one GeneralSettings and a list of HotFolderConfig, and loads or
 * saves it through an IStorage. Loading clears a private Data object, hands it to the storage to
 * fill from a path, then reads values from it with an empty prefix. Saving clears the same Data,
 * writes the values into it and hands it to the storage to write. Keys nest by prefix, for example
 * "GeneralSettings\\Language" or "HotFolderConfigs\\0\\Filter\\1\\Filter". Load and save return
 * success as a Boolean instead of throwing.
 */
using taldario.DataStorage;
using taldario.DataStorage.Storage;
using System;
using System.Collections.Generic;
using System.Text;


namespace taldario.HotFolder.Settings
{
    public class Settings
    {
        public GeneralSettings GeneralSettings { get; set; }
        public IList<HotFolderConfig> HotFolderConfigs { get; set; }

        private void Init()
        {
            GeneralSettings = new GeneralSettings();
            HotFolderConfigs = new List<HotFolderConfig>();
        }

        /// <summary>
        /// The path-only LoadData and SaveData overloads use the storage passed here, and Copy
        /// passes the same storage reference on to the copy.
        /// </summary>
        public Settings(IStorage storage)
        {
            Init();
            this.storage = storage;
            data = Data.CreateDataStorage();
        }

        #region Daten laden und speichern

        IStorage storage;
        Data data = Data.CreateDataStorage();

        /// <summary>
        /// Clearing first keeps keys from an earlier load or save out of this read. If the storage
        /// read throws, ReadValues is never reached and the current values stay as they were.
        /// Because the sub-objects catch their own per-key errors, true can still be returned when
        /// some values fell back to defaults.
        /// </summary>
        public Boolean LoadData(IStorage storage, String path)
        {
            try
            {
                data.Clear();
                storage.Data = this.data;
                storage.ReadData(path);
                ReadValues(data, "");

                return true;
            }
            catch
            {
                return false;
            }
        }

        public Boolean LoadData(String path)
        {
            return LoadData(this.storage, path);
        }

        public Boolean SaveData(IStorage storage, String path)
        {
            try
            {
                // Clearing before StoreValues keeps keys of hot folders removed since the last
                // load out of the written data.
                data.Clear();
                StoreValues(data, "");
                // The storage is pointed at the Data only after it has been filled, and then
                // WriteData is called.
                storage.Data = this.data;
                storage.WriteData(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Boolean SaveData(String path)
        {
            return SaveData(this.storage, path);
        }

        public void ReadValues(Data data, String path)
        {
            GeneralSettings.ReadValues(data, path + "GeneralSettings\\");
            {
                try
                {
                    // Parsed with the current culture. If the count is missing, all hot folders
                    // are skipped. Each config is added even when some of its own keys failed,
                    // because those fall back to defaults. The list is not cleared first, so the
                    // configs read are appended to any already present.
                    Int32 numClasses = Int32.Parse(data.GetValue(path + "HotFolderConfigs\\numClasses"));
                    for (Int32 i = 0; i < numClasses; ++i)
                    {
                        HotFolderConfig o = new HotFolderConfig();
                        o.ReadValues(data, path + "HotFolderConfigs\\" + i + "\\");
                        HotFolderConfigs.Add(o);
                    }
                }
                catch { }
            }
        }

        // Schreibt die Namen und Werte in ein DataStorage
        public void StoreValues(Data data, String path)
        {
            GeneralSettings.StoreValues(data, path + "GeneralSettings\\");
            for (Int32 i = 0; i < HotFolderConfigs.Count; ++i)
            {
                // The index i becomes part of the prefix, so configs are stored in list order and
                // read back in that order. The count written after the loop limits how many
                // ReadValues reads.
                HotFolderConfigs[i].StoreValues(data, path + "HotFolderConfigs\\" + i + "\\");
            }
            data.SetValue(path + "HotFolderConfigs\\numClasses", HotFolderConfigs.Count.ToString());
        }

        #endregion

        #region Equals/Copy/ToString

        // Erstellt eine Kopie des Objekts
        public Settings Copy()
        {
            // The copy gets its own GeneralSettings and HotFolderConfig objects and its own new
            // Data from the constructor, but it shares the storage reference.
            Settings o = new Settings(this.storage);
            o.GeneralSettings = this.GeneralSettings.Copy();
            o.HotFolderConfigs = new List<HotFolderConfig>();
            for (Int32 i = 0; i < HotFolderConfigs.Count; ++i)
            {
                o.HotFolderConfigs.Add(this.HotFolderConfigs[i].Copy());
            }
            return o;
        }

        // Zwei Objekte sind gleich, wenn alle Werte übereinstimmen
        public override Boolean Equals(Object o)
        {
            // Wird auf null abgefangen
            if (!(o is Settings))
            {
                return false;
            }

            Settings other = o as Settings;

            if (!this.GeneralSettings.Equals(other.GeneralSettings))
                return false;

            // Configs are compared by position, so the same configs in a different order are
            // unequal.
            if (this.HotFolderConfigs.Count != other.HotFolderConfigs.Count)
                return false;
            for (Int32 i=0; i<this.HotFolderConfigs.Count; ++i)
            {
                if (!this.HotFolderConfigs[i].Equals(other.HotFolderConfigs[i]))
                    return false;
            }

            return true;
        }

        // Die ToString()-Methode überschreiben
        public override String ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[GeneralSettings]");
            // Each nested ToString already ends in a line break, so AppendLine leaves an empty
            // line after every block.
            stringBuilder.AppendLine(this.GeneralSettings.ToString());
            for (Int32 i = 0; i < this.HotFolderConfigs.Count; ++i)
            {
                stringBuilder.AppendLine(this.HotFolderConfigs[i].ToString());
            }

            return stringBuilder.ToString();
        }

        // Darf nicht verwendet werden, da das Equals-Verhalten geändert wurde
        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion


        /// <summary>
        /// Follows the same steps as LoadData(path), but passes the filled Data to dataValidation
        /// before any value is read. If the callback throws, ReadValues is skipped, the current
        /// values stay unchanged and false is returned. A null callback also ends in false.
        /// </summary>
        public bool LoadData(string path, Action<Data> dataValidation)
        {
            try
            {
                data.Clear();
                storage.Data = data;
                storage.ReadData(path);

                dataValidation(data);

                ReadValues(data, "");

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
