using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using taldario.DataStorage;
using taldario.DataStorage.Storage;

namespace taldario.DynamicTranslator
{
    public interface ITranslator
    {
        /// <summary>
        /// Sets the texts of a form or control and of the controls on it.
        /// </summary>
        void Translate(Control control);

        string GetTranslation(string section, string key);

        string GetFormattedTranslation(string section, string key, params object[] args);
    }

    /// <summary>
    /// A language the program ships: its name and its language file.
    /// </summary>
    public class Language
    {
        public string CommonName;
        public string FileName;

        public override string ToString()
        {
            return CommonName;
        }

        /// <summary>
        /// The language files (*.ini) in the folder, named after the file.
        /// </summary>
        public static List<Language> FindLanguages(string folder)
        {
            var languages = new List<Language>();
            foreach (string file in Directory.GetFiles(folder, "*.ini"))
                languages.Add(new Language { CommonName = Path.GetFileNameWithoutExtension(file), FileName = file });
            languages.Sort((a, b) => string.Compare(a.CommonName, b.CommonName, StringComparison.OrdinalIgnoreCase));
            return languages;
        }
    }

    /// <summary>
    /// Translations from a language file, an ini file read through IniStorage: a section for each
    /// form or control (its full type name) with a key for each control's text ("lblTitle.Text";
    /// "$this.Text" for the form's own), and sections of further texts.
    /// </summary>
    public class Translator : ITranslator
    {
        private readonly Data data = Data.CreateDataStorage();

        public Translator(string languageFile)
        {
            new IniStorage { Data = data }.ReadData(languageFile);
        }

        /// <summary>
        /// A missing text gives its key, so the gap shows.
        /// </summary>
        public string GetTranslation(string section, string key)
        {
            return TryGetTranslation(section, key) ?? key;
        }

        public string GetFormattedTranslation(string section, string key, params object[] args)
        {
            return string.Format(GetTranslation(section, key), args);
        }

        /// <summary>
        /// Controls without a text in the file keep theirs. A user control on the form is left to
        /// its own Translate, which reads its own section.
        /// </summary>
        public void Translate(Control control)
        {
            string section = control.GetType().FullName;
            control.Text = TryGetTranslation(section, "$this.Text") ?? control.Text;
            TranslateChildren(control, section);
        }

        private void TranslateChildren(Control parent, string section)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is UserControl)
                    continue;
                child.Text = TryGetTranslation(section, child.Name + ".Text") ?? child.Text;
                TranslateChildren(child, section);
            }
        }

        private string TryGetTranslation(string section, string key)
        {
            try
            {
                return Data.UnescapeString(data.GetValue(section + "\\" + key));
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }
    }
}
