/*
 * Lets the user pick the program's language from a list filled by ClearLanguages and AddLanguage.
 * The list must be filled before SetMiscellaneousSettings, which selects the entry whose
 * CommonName matches the stored language.
 */
using System.Windows.Forms;
using taldario.DynamicTranslator;

namespace taldario.Images2PDF
{
    /// <summary>
    /// Edits the miscellaneous settings: the language of the program.
    /// </summary>
    public class MiscellaneousSettingsControl : UserControl
    {
        private Images2PDFSettingsData images2PDFSettingsData;
        private Label lblLanguage;
        private ComboBox cbLanguage;

        public MiscellaneousSettingsControl()
        {
            InitializeComponent();
        }

        public void Translate(ITranslator translator)
        {
            if (translator != null)
                translator.Translate(this);
        }

        public void ClearLanguages()
        {
            cbLanguage.Items.Clear();
        }

        public void AddLanguage(Language language)
        {
            cbLanguage.Items.Add(language);
        }

        /// <summary>
        /// Keeps the caller's object; GetMiscellaneousSettings writes the selection into it.
        /// </summary>
        public void SetMiscellaneousSettings(Images2PDFSettingsData images2PDFSettingsData)
        {
            this.images2PDFSettingsData = images2PDFSettingsData;
            // Clearing first means that a stored language with no matching entry leaves nothing
            // selected rather than an earlier choice.
            cbLanguage.SelectedIndex = -1;
            // If two entries share a name, the last match stays selected.
            foreach (Language language in cbLanguage.Items)
                if (language.CommonName == images2PDFSettingsData.Miscellaneous.language)
                    cbLanguage.SelectedItem = language;
        }

        public Images2PDFSettingsData GetMiscellaneousSettings()
        {
            // With nothing selected, the stored language is kept unchanged.
            if (cbLanguage.SelectedItem is Language language)
                images2PDFSettingsData.Miscellaneous.language = language.CommonName;
            return images2PDFSettingsData;
        }

        private void InitializeComponent()
        {
            lblLanguage = new Label { Name = "lblLanguage", Text = "Language", Location = new System.Drawing.Point(12, 15), Size = new System.Drawing.Size(100, 20) };
            cbLanguage = new ComboBox { Name = "cbLanguage", DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(120, 12), Size = new System.Drawing.Size(200, 21) };
            Controls.Add(lblLanguage);
            Controls.Add(cbLanguage);
            Name = "MiscellaneousSettingsControl";
            Size = new System.Drawing.Size(540, 296);
        }
    }
}
