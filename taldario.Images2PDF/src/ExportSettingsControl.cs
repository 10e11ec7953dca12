/*
 * Binds one settings object to the export tab pages. SetExportSettings copies its PDF fields into
 * the text boxes, check boxes, track bars and the two combo boxes, and GetExportSettings writes
 * the edited values back into that same object and returns it. Page layout and page mode take a
 * separate path: their SelectedIndexChanged handlers write the chosen enum value into the stored
 * object on every change. Translate replaces the designer texts through the translator, including
 * labels that embed the current percentages. The settings object has to be set before Translate
 * runs or before a combo selection changes, because both read it.
 */
using System;
using System.Windows.Forms;
using taldario.DynamicTranslator;

namespace taldario.Images2PDF
{
    public partial class ExportSettingsControl : UserControl
    {
        /// <summary>
        /// Stays null until Translate receives a non-null translator. Every text update below
        /// checks it, so without one the designer texts stay unchanged and the percentage captions
        /// are not refreshed when the track bars move.
        /// </summary>
        ITranslator translator = null;
        /// <summary>
        /// Held by reference. The instance passed to SetExportSettings is the one the combo
        /// handlers and GetExportSettings modify, and GetExportSettings returns it.
        /// </summary>
        Images2PDFSettingsData images2PDFSettingsData;

        public ExportSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null translator leaves everything untouched.
        /// </summary>
        public void Translate(ITranslator translator)
        {
            if (translator != null)
            {
                this.translator = translator;

                // Runs before the specific assignments below, so the combo entries and formatted
                // captions written afterwards are the texts left in place.
                translator.Translate(this);
                // Reads the stored settings object, so SetExportSettings must have been called
                // first. The captions show the stored percentages; for example, a stored quality
                // of 75 is passed to the formatted text for lblJPEGQuality.
                SetJPEGQualityFactor(this.images2PDFSettingsData.ExportSettings.PDFSettings.jpegQualityFactor);
                SetImageSizeFactor(this.images2PDFSettingsData.ExportSettings.PDFSettings.reduceImageSizePercentage);

                // Entries are replaced in place by index, so this order must match the designer
                // list, GetSelectedPageLayout and SetPageLayout: index 0 is SinglePage and index 5
                // is TwoPageRight.
                cbPageLayout.Items[0] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageLayout.SinglePage");
                cbPageLayout.Items[1] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageLayout.OneColumn");
                cbPageLayout.Items[2] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageLayout.TwoColumnLeft");
                cbPageLayout.Items[3] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageLayout.TwoColumnRight");
                cbPageLayout.Items[4] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageLayout.TwoPageLeft");
                cbPageLayout.Items[5] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageLayout.TwoPageRight");

                // Same index order as GetSelectedPageMode and SetPageMode: index 0 is UseNone and
                // index 5 is UseAttachments.
                cbPageMode.Items[0] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageMode.UseNone");
                cbPageMode.Items[1] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageMode.UseOutlines");
                cbPageMode.Items[2] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageMode.UseThumbs");
                cbPageMode.Items[3] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageMode.FullScreen");
                cbPageMode.Items[4] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageMode.UseOC");
                cbPageMode.Items[5] = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "cbPageMode.UseAttachments");

                // The description labels otherwise change only on a selection change, so they are
                // retranslated here for the items already selected.
                TranslateSelectedPageLayoutDescription();
                TranslateSelectedPageModeDescription();
            }
        }

        public void SetExportSettings(Images2PDFSettingsData images2PDFSettingsData)
        {
            // Assigned before any control is touched. Setting the combo indices further down
            // raises SelectedIndexChanged, and those handlers write into this object.
            this.images2PDFSettingsData = images2PDFSettingsData;

            PDFSettings PDFSettings = images2PDFSettingsData.ExportSettings.PDFSettings;

            txtAuthor.Text = PDFSettings.author;
            txtKeywords.Text = PDFSettings.keywords;
            txtSubject.Text = PDFSettings.subject;
            txtTitle.Text = PDFSettings.title;

            if (PDFSettings.jpegLeaveAsOriginal == true)
            {
                chkJPEGAsOriginal.Checked = true;
            }
            else
            {
                chkJPEGAsOriginal.Checked = false;
            }

            // TrackBar throws ArgumentOutOfRangeException for values outside the designer range of
            // 1 to 100. A changed value raises ValueChanged, which updates the caption only once a
            // translator is present.
            trbJPEGQualityFactor.Value = PDFSettings.jpegQualityFactor;

            // Setting Checked raises CheckedChanged when the state actually changes, and that
            // handler enables or disables trbImageSize. The slider starts disabled in the
            // designer, so an unchanged false state also leaves it consistent.
            if (PDFSettings.reduceImageSize == true)
            {
                chkReduceSize.Checked = true;
            }
            else
            {
                chkReduceSize.Checked = false;
            }

            trbImageSize.Value = PDFSettings.reduceImageSizePercentage;

            // The combos start with no selection (-1), so the first call always changes the index.
            // The handler then stores the same enum value back and updates the description label.
            SetPageLayout(PDFSettings.pageLayout);
            SetPageMode(PDFSettings.pageMode);
        }

        /// <summary>
        /// Requires a prior SetExportSettings. Page layout and page mode are not read here, because
        /// the combo handlers already keep them current in the stored object.
        /// </summary>
        public Images2PDFSettingsData GetExportSettings()
        {
            images2PDFSettingsData.ExportSettings.PDFSettings.author = txtAuthor.Text;
            images2PDFSettingsData.ExportSettings.PDFSettings.keywords = txtKeywords.Text;
            images2PDFSettingsData.ExportSettings.PDFSettings.subject = txtSubject.Text;
            images2PDFSettingsData.ExportSettings.PDFSettings.title = txtTitle.Text;

            if (chkJPEGAsOriginal.Checked == true)
            {
                images2PDFSettingsData.ExportSettings.PDFSettings.jpegLeaveAsOriginal = true;
            }
            else
            {
                images2PDFSettingsData.ExportSettings.PDFSettings.jpegLeaveAsOriginal = false;
            }

            // Copied even when chkJPEGAsOriginal is checked, so the slider value is kept in the
            // settings.
            images2PDFSettingsData.ExportSettings.PDFSettings.jpegQualityFactor = trbJPEGQualityFactor.Value;

            if (chkReduceSize.Checked == true)
            {
                images2PDFSettingsData.ExportSettings.PDFSettings.reduceImageSize = true;
            }
            else
            {
                images2PDFSettingsData.ExportSettings.PDFSettings.reduceImageSize = false;
            }

            // Saved regardless of chkReduceSize, so the chosen percentage survives while reduction
            // is switched off.
            images2PDFSettingsData.ExportSettings.PDFSettings.reduceImageSizePercentage = trbImageSize.Value;

            return images2PDFSettingsData;
        }

        /// <summary>
        /// Rewrites the caption that carries the percentage, as in the designer text "JPEG quality:
        /// 75%". The number is handed to the translator as a format argument.
        /// </summary>
        private void SetJPEGQualityFactor(int JPEGQualityFactor)
        {
            if (translator != null)
            {
                lblJPEGQuality.Text = translator.GetFormattedTranslation("taldario.Images2PDF.ExportSettingsControl", "lblJPEGQuality.Text", JPEGQualityFactor);
            }
        }

        private void trbJPEGQualityFactor_ValueChanged(object sender, EventArgs e)
        {
            SetJPEGQualityFactor(trbJPEGQualityFactor.Value);
        }

        /// <summary>
        /// Only the slider's Enabled state follows the check box; its Value is left as it is.
        /// </summary>
        private void chkReduceSize_CheckedChanged(object sender, EventArgs e)
        {
            if (chkReduceSize.Checked == true)
            {
                trbImageSize.Enabled = true;
            }
            else
            {
                trbImageSize.Enabled = false;
            }
        }

        /// <summary>
        /// Updates the check box caption, which also shows the percentage, as in the designer text
        /// "Reduce image size: 50%".
        /// </summary>
        private void SetImageSizeFactor(int ImageSizeFactor)
        {
            if (translator != null)
            {
                chkReduceSize.Text = translator.GetFormattedTranslation("taldario.Images2PDF.ExportSettingsControl", "chkReduceSize.Text", ImageSizeFactor);
            }
        }

        private void trbImageSize_ValueChanged(object sender, EventArgs e)
        {
            SetImageSizeFactor(trbImageSize.Value);
        }

        /// <summary>
        /// Runs both on a user choice and when SetPageLayout changes the index, so the stored
        /// object holds the enum that matches the visible selection.
        /// </summary>
        private void cbPageLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            images2PDFSettingsData.ExportSettings.PDFSettings.pageLayout = GetSelectedPageLayout();
            TranslateSelectedPageLayoutDescription();
        }

        /// <summary>
        /// Index 0 and -1 (no selection) both fall through to SinglePage. For example, index 3
        /// returns TwoColumnRight.
        /// </summary>
        private PageLayout GetSelectedPageLayout()
        {
            if (cbPageLayout.SelectedIndex == 1)
            {
                return PageLayout.OneColumn;
            }
            else if (cbPageLayout.SelectedIndex == 2)
            {
                return PageLayout.TwoColumnLeft;
            }
            else if (cbPageLayout.SelectedIndex == 3)
            {
                return PageLayout.TwoColumnRight;
            }
            else if (cbPageLayout.SelectedIndex == 4)
            {
                return PageLayout.TwoPageLeft;
            }
            else if (cbPageLayout.SelectedIndex == 5)
            {
                return PageLayout.TwoPageRight;
            }

            return PageLayout.SinglePage;
        }

        /// <summary>
        /// Uses the same index order as GetSelectedPageLayout, with -1 and 0 both showing the
        /// SinglePage description. Without a translator the label keeps its current text.
        /// </summary>
        private void TranslateSelectedPageLayoutDescription()
        {
            if (cbPageLayout.SelectedIndex == 1)
            {
                if (translator != null)
                {
                    lblPageLayoutDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageLayoutDescription.OneColumn");
                }
            }
            else if (cbPageLayout.SelectedIndex == 2)
            {
                if (translator != null)
                {
                    lblPageLayoutDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageLayoutDescription.TwoColumnLeft");
                }
            }
            else if (cbPageLayout.SelectedIndex == 3)
            {
                if (translator != null)
                {
                    lblPageLayoutDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageLayoutDescription.TwoColumnRight");
                }
            }
            else if (cbPageLayout.SelectedIndex == 4)
            {
                if (translator != null)
                {
                    lblPageLayoutDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageLayoutDescription.TwoPageLeft");
                }
            }
            else if (cbPageLayout.SelectedIndex == 5)
            {
                if (translator != null)
                {
                    lblPageLayoutDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageLayoutDescription.TwoPageRight");
                }
            }
            else
            {
                if (translator != null)
                {
                    lblPageLayoutDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageLayoutDescription.SinglePage");
                }
            }
        }

        /// <summary>
        /// Dereferences the stored settings object just like the page layout handler, so
        /// SetExportSettings has to come before any selection change.
        /// </summary>
        private void cbPageMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.images2PDFSettingsData.ExportSettings.PDFSettings.pageMode = GetSelectedPageMode();
            TranslateSelectedPageModeDescription();
        }

        /// <summary>
        /// Index 0 and -1 both give UseNone. For example, index 4 returns UseOC.
        /// </summary>
        private PageMode GetSelectedPageMode()
        {
            if (cbPageMode.SelectedIndex == 1)
            {
                return PageMode.UseOutlines;
            }
            else if (cbPageMode.SelectedIndex == 2)
            {
                return PageMode.UseThumbs;
            }
            else if (cbPageMode.SelectedIndex == 3)
            {
                return PageMode.FullScreen;
            }
            else if (cbPageMode.SelectedIndex == 4)
            {
                return PageMode.UseOC;
            }
            else if (cbPageMode.SelectedIndex == 5)
            {
                return PageMode.UseAttachments;
            }

            return PageMode.UseNone;
        }

        /// <summary>
        /// Follows the same index order as GetSelectedPageMode. Any index not listed, including -1,
        /// shows the UseNone description.
        /// </summary>
        private void TranslateSelectedPageModeDescription()
        {
            if (cbPageMode.SelectedIndex == 1)
            {
                if (translator != null)
                {
                    lblPageModeDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageModeDescription.UseOutlines");
                }
            }
            else if (cbPageMode.SelectedIndex == 2)
            {
                if (translator != null)
                {
                    lblPageModeDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageModeDescription.UseThumbs");
                }
            }
            else if (cbPageMode.SelectedIndex == 3)
            {
                if (translator != null)
                {
                    lblPageModeDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageModeDescription.FullScreen");
                }
            }
            else if (cbPageMode.SelectedIndex == 4)
            {
                if (translator != null)
                {
                    lblPageModeDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageModeDescription.UseOC");
                }
            }
            else if (cbPageMode.SelectedIndex == 5)
            {
                if (translator != null)
                {
                    lblPageModeDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageModeDescription.UseAttachments");
                }
            }
            else
            {
                if (translator != null)
                {
                    lblPageModeDescription.Text = translator.GetTranslation("taldario.Images2PDF.ExportSettingsControl.Text", "lblPageModeDescription.UseNone");
                }
            }
        }

        /// <summary>
        /// Inverse of GetSelectedPageLayout. SinglePage and any unlisted enum value select index 0,
        /// and TwoPageLeft selects 4.
        /// </summary>
        private void SetPageLayout(PageLayout pageLayout)
        {
            int SelectedIndex;

            switch (pageLayout)
            {
                case PageLayout.OneColumn: SelectedIndex = 1; break;
                case PageLayout.TwoColumnLeft: SelectedIndex = 2; break;
                case PageLayout.TwoColumnRight: SelectedIndex = 3; break;
                case PageLayout.TwoPageLeft: SelectedIndex = 4; break;
                case PageLayout.TwoPageRight: SelectedIndex = 5; break;
                case PageLayout.SinglePage: default: SelectedIndex = 0; break;
            }

            // The index is assigned, and through it the handler that stores the value and updates
            // the description, only when the selection differs from the target.
            if (cbPageLayout.SelectedIndex != SelectedIndex)
            {
                cbPageLayout.SelectedIndex = SelectedIndex;
            }
        }

        /// <summary>
        /// Inverse of GetSelectedPageMode. UseNone and any unlisted value select index 0, and
        /// FullScreen selects 3.
        /// </summary>
        private void SetPageMode(PageMode pageMode)
        {
            int SelectedIndex;

            switch (pageMode)
            {
                case PageMode.UseOutlines: SelectedIndex = 1; break;
                case PageMode.UseThumbs: SelectedIndex = 2; break;
                case PageMode.FullScreen: SelectedIndex = 3; break;
                case PageMode.UseOC: SelectedIndex = 4; break;
                case PageMode.UseAttachments: SelectedIndex = 5; break;
                case PageMode.UseNone: default: SelectedIndex = 0; break;
            }

            // As with page layout, the handler runs only when the selection actually moves to a
            // new index.
            if (cbPageMode.SelectedIndex != SelectedIndex)
            {
                cbPageMode.SelectedIndex = SelectedIndex;
            }
        }
    }
}
