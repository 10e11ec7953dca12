/*
 * Shows one set of image import settings as labelled inputs and writes the edits back.
 * SetImportSettings must run before GetImportSettings, because it stores the settings object that
 * GetImportSettings later fills from the controls and returns, so both work on the same instance.
 * The border inputs are enabled only while the borders box is checked. The colour button's own
 * back colour holds the chosen background colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using taldario.DynamicTranslator;

namespace taldario.Images2PDF
{
    /// <summary>
    /// Edits the settings that the program gives each image it imports (ImportSettings.ImageSettings):
    /// paper size and orientation, borders and whether they are used, cut lines, background colour
    /// and rotation.
    /// </summary>
    public class ImportSettingsControl : UserControl
    {
        private Images2PDFSettingsData images2PDFSettingsData;
        private ComboBox cbPaperSize;
        private ComboBox cbPaperOrientation;
        private CheckBox chkUseBorders;
        private NumericUpDown nudLeft;
        private NumericUpDown nudRight;
        private NumericUpDown nudTop;
        private NumericUpDown nudBottom;
        private ComboBox cbCutLines;
        private Button btnBackgroundColor;
        private ComboBox cbRotation;

        public ImportSettingsControl()
        {
            InitializeComponent();
        }

        public void Translate(ITranslator translator)
        {
            if (translator != null)
                translator.Translate(this);
        }

        /// <summary>
        /// Keeps the caller's object; GetImportSettings writes the controls' values into it.
        /// </summary>
        public void SetImportSettings(Images2PDFSettingsData images2PDFSettingsData)
        {
            this.images2PDFSettingsData = images2PDFSettingsData;
            Image image = images2PDFSettingsData.ImportSettings.ImageSettings;
            cbPaperSize.SelectedItem = image.paperSize;
            cbPaperOrientation.SelectedItem = image.paperOrientation;
            // Setting Checked fires CheckedChanged only when the value changes; the border inputs
            // start disabled, so true enables them and false leaves them off.
            chkUseBorders.Checked = image.useBorders;
            // These inputs accept only 0 to 500 (the default Minimum and Maximum 500), so
            // assigning a stored border outside that range throws.
            nudLeft.Value = (decimal)image.borders.left;
            nudRight.Value = (decimal)image.borders.right;
            nudTop.Value = (decimal)image.borders.top;
            nudBottom.Value = (decimal)image.borders.bottom;
            cbCutLines.SelectedItem = image.cutLines;
            btnBackgroundColor.BackColor = image.backgroundColor;
            cbRotation.SelectedItem = image.rotation;
        }

        public Images2PDFSettingsData GetImportSettings()
        {
            Image image = images2PDFSettingsData.ImportSettings.ImageSettings;
            image.paperSize = (PaperSize)cbPaperSize.SelectedItem;
            image.paperOrientation = (PaperOrientation)cbPaperOrientation.SelectedItem;
            image.useBorders = chkUseBorders.Checked;
            image.borders = new Borders((float)nudLeft.Value, (float)nudRight.Value, (float)nudTop.Value, (float)nudBottom.Value);
            image.cutLines = (CutLines)cbCutLines.SelectedItem;
            image.backgroundColor = btnBackgroundColor.BackColor;
            image.rotation = (int)cbRotation.SelectedItem;
            return images2PDFSettingsData;
        }

        private void btnBackgroundColor_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current colour, and only OK changes the button.
            using (var colorDialog = new ColorDialog { Color = btnBackgroundColor.BackColor })
            {
                if (colorDialog.ShowDialog() == DialogResult.OK)
                    btnBackgroundColor.BackColor = colorDialog.Color;
            }
        }

        private void chkUseBorders_CheckedChanged(object sender, EventArgs e)
        {
            nudLeft.Enabled = nudRight.Enabled = nudTop.Enabled = nudBottom.Enabled = chkUseBorders.Checked;
        }

        /// <summary>
        /// Lays out rows from the top: each row puts a label at x 12, 3 pixels lower to line up
        /// with its input at x 170, then moves y down 30. The checkbox takes a row of its own, so
        /// rows run at y 12, 42, 72 (checkbox), 102 and on up to 282 for rotation. Combo items are
        /// enum values boxed as objects, and rotation's are the ints 0, 90, 180 and 270;
        /// GetImportSettings unboxes these with its casts.
        /// </summary>
        private void InitializeComponent()
        {
            int y = 12;
            Func<string, string, Control, Control> row = (name, text, input) =>
            {
                Controls.Add(new Label { Name = name, Text = text, Location = new Point(12, y + 3), Size = new Size(150, 20) });
                input.Location = new Point(170, y);
                Controls.Add(input);
                y += 30;
                return input;
            };
            Func<string, object[], ComboBox> comboBox = (name, items) =>
            {
                var box = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Size = new Size(150, 21) };
                box.Items.AddRange(items);
                return box;
            };
            Func<string, NumericUpDown> border = name => new NumericUpDown { Name = name, Maximum = 500, DecimalPlaces = 1, Size = new Size(80, 20), Enabled = false };

            cbPaperSize = (ComboBox)row("lblPaperSize", "Paper size", comboBox("cbPaperSize", Array.ConvertAll((PaperSize[])Enum.GetValues(typeof(PaperSize)), v => (object)v)));
            cbPaperOrientation = (ComboBox)row("lblPaperOrientation", "Paper orientation", comboBox("cbPaperOrientation", Array.ConvertAll((PaperOrientation[])Enum.GetValues(typeof(PaperOrientation)), v => (object)v)));
            chkUseBorders = new CheckBox { Name = "chkUseBorders", Text = "Use borders (mm)", Location = new Point(12, y), Size = new Size(300, 20) };
            chkUseBorders.CheckedChanged += chkUseBorders_CheckedChanged;
            Controls.Add(chkUseBorders);
            y += 30;
            nudLeft = (NumericUpDown)row("lblLeft", "Left", border("nudLeft"));
            nudRight = (NumericUpDown)row("lblRight", "Right", border("nudRight"));
            nudTop = (NumericUpDown)row("lblTop", "Top", border("nudTop"));
            nudBottom = (NumericUpDown)row("lblBottom", "Bottom", border("nudBottom"));
            cbCutLines = (ComboBox)row("lblCutLines", "Cut lines", comboBox("cbCutLines", Array.ConvertAll((CutLines[])Enum.GetValues(typeof(CutLines)), v => (object)v)));
            btnBackgroundColor = (Button)row("lblBackgroundColor", "Background colour", new Button { Name = "btnBackgroundColor", Size = new Size(60, 21) });
            btnBackgroundColor.Click += btnBackgroundColor_Click;
            cbRotation = (ComboBox)row("lblRotation", "Rotation", comboBox("cbRotation", new object[] { 0, 90, 180, 270 }));
            Name = "ImportSettingsControl";
            Size = new Size(477, 319);
        }
    }
}
