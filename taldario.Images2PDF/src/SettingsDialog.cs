/*
 * Edits the program's settings across three tab controls: import, export and miscellaneous. The
 * dialog holds one settings object. SetSettings pushes that object into the controls. GetSettings
 * pulls each control's own section back into the same object and returns it. Load and Default
 * replace the held object and then refresh the controls. Save as writes the current control state
 * to an XML file. Translate must run with a translator before Load or Save as is used, since both
 * build their file filter from it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using taldario.DataStorage;
using taldario.DataStorage.Storage;
using taldario.DynamicTranslator;

namespace taldario.Images2PDF
{
    public class SettingsDialog : System.Windows.Forms.Form
    {
        private ITranslator translator;

        /// <summary>
        /// Starts as the object passed to the constructor and is modified in place by GetSettings.
        /// After Load or Default, it points to a new object instead.
        /// </summary>
        private Images2PDFSettingsData images2PDFSettingsData;
        private List<Language> languages = new List<Language>();

        public string saveAsFileName = "";

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tbcOptions;
        private System.Windows.Forms.TabPage tpMiscellaneous;
        private System.Windows.Forms.TabPage tpExport;
        private System.Windows.Forms.TabPage tpImport;
        private ImportSettingsControl importSettingsControl;
        private ExportSettingsControl exportSettingsControl;

        private System.Windows.Forms.Button btnSaveAs;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.Button btnDefault;
        private MiscellaneousSettingsControl miscellaneousSettingsControl;

        public SettingsDialog(Images2PDFSettingsData images2PDFSettingsData, List<Language> languages)
        {
            InitializeComponent();

            // The fields must be assigned before SetSettings, which reads both of them.
            this.languages = languages;
            this.images2PDFSettingsData = images2PDFSettingsData;
            SetSettings();
        }

        // translates all strings depending on the current language
        public void Translate(ITranslator translator)
        {
            if (translator == null)
                return;

            this.translator = translator;
            translator.Translate(this);
            exportSettingsControl.Translate(translator);
            importSettingsControl.Translate(translator);
            // Each tab control is translated separately after the form itself.
            miscellaneousSettingsControl.Translate(translator);
        }

        private void SetSettings()
        {
            importSettingsControl.SetImportSettings(images2PDFSettingsData);

            SetExportSettings();
            SetMiscellaneousSettings();
        }

        private void SetMiscellaneousSettings()
        {
            // The list is cleared first because SetSettings runs again after Load and Default, and
            // re-adding the languages would otherwise duplicate them.
            miscellaneousSettingsControl.ClearLanguages();
            foreach (Language item in languages)
            {
                miscellaneousSettingsControl.AddLanguage(item);
            }
            miscellaneousSettingsControl.SetMiscellaneousSettings(images2PDFSettingsData);
        }

        private void SetExportSettings()
        {
            exportSettingsControl.SetExportSettings(images2PDFSettingsData);
        }

        public Images2PDFSettingsData GetSettings()
        {
            // Each control returns a whole settings object, but only its own section is copied.
            // The other parts of the held object, such as any sections outside these three, keep
            // their values.
            Images2PDFSettingsData importdata = importSettingsControl.GetImportSettings();
            Images2PDFSettingsData exportdata = exportSettingsControl.GetExportSettings();
            Images2PDFSettingsData miscdata = miscellaneousSettingsControl.GetMiscellaneousSettings();

            images2PDFSettingsData.ImportSettings.ImageSettings = importdata.ImportSettings.ImageSettings;
            images2PDFSettingsData.ExportSettings.PDFSettings = exportdata.ExportSettings.PDFSettings;
            images2PDFSettingsData.Miscellaneous = miscdata.Miscellaneous;

            // The returned object is the held instance, so callers and this dialog share it.
            return images2PDFSettingsData;
        }

        // Event
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult to OK is how the caller tells Save from Cancel. Cancel and
            // closing the window leave the result as Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.CheckFileExists = true;
            openFile.CheckPathExists = true;
            openFile.Filter = translator.GetTranslation("taldario.Images2PDF.SettingsDialog.Text",
                "Images2PDFSettingsFiles") + " (*.settings)|*.settings";

            if (openFile.ShowDialog() == DialogResult.OK)
            {
                Images2PDFSettings settings = new Images2PDFSettings(new XmlStorage());
                // The loaded data replaces the held object entirely, and the controls are
                // refreshed to show it.
                settings.LoadData(openFile.FileName);
                images2PDFSettingsData = settings.Images2PDFSettingsData;
                SetSettings();
            }
        }

        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.CheckPathExists = true;
            saveFile.Filter = translator.GetTranslation("taldario.Images2PDF.SettingsDialog.Text",
                "Images2PDFSettingsFiles") + " (*.settings)|*.settings";

            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                Images2PDFSettings settings = new Images2PDFSettings(new XmlStorage());
                // GetSettings also writes the current control values into the held object, so
                // saving to a file changes it as well.
                settings.Images2PDFSettingsData = GetSettings();
                settings.SaveData(saveFile.FileName);
            }
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            // The held object is replaced with the data of a freshly constructed settings
            // instance, and no file is read.
            Images2PDFSettings settings = new Images2PDFSettings(new XmlStorage());
            images2PDFSettingsData = settings.Images2PDFSettingsData;
            SetSettings();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tbcOptions = new System.Windows.Forms.TabControl();
            this.tpMiscellaneous = new System.Windows.Forms.TabPage();
            this.miscellaneousSettingsControl = new MiscellaneousSettingsControl();
            this.tpExport = new System.Windows.Forms.TabPage();
            this.exportSettingsControl = new ExportSettingsControl();
            this.tpImport = new System.Windows.Forms.TabPage();
            this.importSettingsControl = new ImportSettingsControl();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.tbcOptions.SuspendLayout();
            this.tpImport.SuspendLayout();
            this.tpExport.SuspendLayout();
            this.tpMiscellaneous.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(355, 385);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(104, 37);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(465, 385);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 37);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tbcOptions
            // 
            this.tbcOptions.Controls.Add(this.tpImport);
            this.tbcOptions.Controls.Add(this.tpExport);
            this.tbcOptions.Controls.Add(this.tpMiscellaneous);
            this.tbcOptions.Location = new System.Drawing.Point(9, 16);
            this.tbcOptions.Name = "tbcOptions";
            this.tbcOptions.SelectedIndex = 0;
            this.tbcOptions.Size = new System.Drawing.Size(560, 363);
            this.tbcOptions.TabIndex = 2;
            // 
            // tpMiscellaneous
            // 
            this.tpMiscellaneous.Controls.Add(this.miscellaneousSettingsControl);
            this.tpMiscellaneous.Location = new System.Drawing.Point(4, 22);
            this.tpMiscellaneous.Name = "tpMiscellaneous";
            this.tpMiscellaneous.Padding = new System.Windows.Forms.Padding(3);
            this.tpMiscellaneous.Size = new System.Drawing.Size(552, 337);
            this.tpMiscellaneous.TabIndex = 0;
            this.tpMiscellaneous.Text = "Miscellaneous";
            this.tpMiscellaneous.UseVisualStyleBackColor = true;
            // 
            // miscellaneousSettingsControl
            // 
            this.miscellaneousSettingsControl.Location = new System.Drawing.Point(6, 6);
            this.miscellaneousSettingsControl.Name = "miscellaneousSettingsControl";
            this.miscellaneousSettingsControl.Size = new System.Drawing.Size(540, 296);
            this.miscellaneousSettingsControl.TabIndex = 0;
            // 
            // tpExport
            // 
            this.tpExport.Controls.Add(this.exportSettingsControl);
            this.tpExport.Location = new System.Drawing.Point(4, 22);
            this.tpExport.Name = "tpExport";
            this.tpExport.Padding = new System.Windows.Forms.Padding(3);
            this.tpExport.Size = new System.Drawing.Size(552, 337);
            this.tpExport.TabIndex = 1;
            this.tpExport.Text = "Export";
            this.tpExport.UseVisualStyleBackColor = true;
            // 
            // exportSettingsControl
            // 
            this.exportSettingsControl.Location = new System.Drawing.Point(3, 3);
            this.exportSettingsControl.Name = "exportSettingsControl";
            this.exportSettingsControl.Size = new System.Drawing.Size(543, 297);
            this.exportSettingsControl.TabIndex = 0;
            // 
            // tpImport
            // 
            this.tpImport.Controls.Add(this.importSettingsControl);
            this.tpImport.Location = new System.Drawing.Point(4, 22);
            this.tpImport.Name = "tpImport";
            this.tpImport.Size = new System.Drawing.Size(552, 337);
            this.tpImport.TabIndex = 2;
            this.tpImport.Text = "Import";
            this.tpImport.UseVisualStyleBackColor = true;
            // 
            // importSettingsControl
            // 
            this.importSettingsControl.Location = new System.Drawing.Point(4, 4);
            this.importSettingsControl.Name = "importSettingsControl";
            this.importSettingsControl.Size = new System.Drawing.Size(477, 319);
            this.importSettingsControl.TabIndex = 0;
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Location = new System.Drawing.Point(245, 385);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(104, 37);
            this.btnSaveAs.TabIndex = 3;
            this.btnSaveAs.Text = "Save as";
            this.btnSaveAs.UseVisualStyleBackColor = true;
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(135, 385);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(104, 37);
            this.btnLoad.TabIndex = 4;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(9, 385);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(104, 37);
            this.btnDefault.TabIndex = 5;
            this.btnDefault.Text = "Default";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // SettingsDialog
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(574, 431);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.btnSaveAs);
            this.Controls.Add(this.tbcOptions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.Text = "Settings";
            this.tbcOptions.ResumeLayout(false);
            this.tpImport.ResumeLayout(false);
            this.tpExport.ResumeLayout(false);
            this.tpMiscellaneous.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
