namespace taldario.Images2PDF
{
    partial class ExportSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tbcExport = new System.Windows.Forms.TabControl();
            this.tpMetadata = new System.Windows.Forms.TabPage();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.txtAuthor = new System.Windows.Forms.TextBox();
            this.tpImageCompression = new System.Windows.Forms.TabPage();
            this.gbImageSize = new System.Windows.Forms.GroupBox();
            this.trbImageSize = new System.Windows.Forms.TrackBar();
            this.chkReduceSize = new System.Windows.Forms.CheckBox();
            this.gbImageCompression = new System.Windows.Forms.GroupBox();
            this.trbJPEGQualityFactor = new System.Windows.Forms.TrackBar();
            this.lblJPEGQuality = new System.Windows.Forms.Label();
            this.chkJPEGAsOriginal = new System.Windows.Forms.CheckBox();
            this.tpViewerPreferences = new System.Windows.Forms.TabPage();
            this.lblPageLayout = new System.Windows.Forms.Label();
            this.cbPageLayout = new System.Windows.Forms.ComboBox();
            this.lblPageLayoutDescription = new System.Windows.Forms.Label();
            this.lblPageModeDescription = new System.Windows.Forms.Label();
            this.lblPageMode = new System.Windows.Forms.Label();
            this.cbPageMode = new System.Windows.Forms.ComboBox();
            this.tbcExport.SuspendLayout();
            this.tpMetadata.SuspendLayout();
            this.tpImageCompression.SuspendLayout();
            this.gbImageSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trbImageSize)).BeginInit();
            this.gbImageCompression.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trbJPEGQualityFactor)).BeginInit();
            this.tpViewerPreferences.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbcExport
            // 
            this.tbcExport.Controls.Add(this.tpMetadata);
            this.tbcExport.Controls.Add(this.tpImageCompression);
            this.tbcExport.Controls.Add(this.tpViewerPreferences);
            this.tbcExport.Location = new System.Drawing.Point(3, 3);
            this.tbcExport.Name = "tbcExport";
            this.tbcExport.SelectedIndex = 0;
            this.tbcExport.Size = new System.Drawing.Size(537, 290);
            this.tbcExport.TabIndex = 1;
            // 
            // tpMetadata
            // 
            this.tpMetadata.Controls.Add(this.lblKeywords);
            this.tpMetadata.Controls.Add(this.txtKeywords);
            this.tpMetadata.Controls.Add(this.lblSubject);
            this.tpMetadata.Controls.Add(this.txtSubject);
            this.tpMetadata.Controls.Add(this.lblTitle);
            this.tpMetadata.Controls.Add(this.txtTitle);
            this.tpMetadata.Controls.Add(this.lblAuthor);
            this.tpMetadata.Controls.Add(this.txtAuthor);
            this.tpMetadata.Location = new System.Drawing.Point(4, 22);
            this.tpMetadata.Name = "tpMetadata";
            this.tpMetadata.Padding = new System.Windows.Forms.Padding(3);
            this.tpMetadata.Size = new System.Drawing.Size(529, 264);
            this.tpMetadata.TabIndex = 0;
            this.tpMetadata.Text = "Metadata";
            this.tpMetadata.UseVisualStyleBackColor = true;
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Location = new System.Drawing.Point(11, 165);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(53, 13);
            this.lblKeywords.TabIndex = 7;
            this.lblKeywords.Text = "Keywords";
            // 
            // txtKeywords
            // 
            this.txtKeywords.Location = new System.Drawing.Point(14, 180);
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Size = new System.Drawing.Size(232, 20);
            this.txtKeywords.TabIndex = 6;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(11, 115);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(43, 13);
            this.lblSubject.TabIndex = 5;
            this.lblSubject.Text = "Subject";
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(14, 130);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(232, 20);
            this.txtSubject.TabIndex = 4;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(11, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(27, 13);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Title";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(14, 30);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(232, 20);
            this.txtTitle.TabIndex = 2;
            // 
            // lblAuthor
            // 
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.Location = new System.Drawing.Point(11, 65);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(38, 13);
            this.lblAuthor.TabIndex = 1;
            this.lblAuthor.Text = "Author";
            // 
            // txtAuthor
            // 
            this.txtAuthor.Location = new System.Drawing.Point(14, 80);
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Size = new System.Drawing.Size(232, 20);
            this.txtAuthor.TabIndex = 0;
            // 
            // tpImageCompression
            // 
            this.tpImageCompression.Controls.Add(this.gbImageSize);
            this.tpImageCompression.Controls.Add(this.gbImageCompression);
            this.tpImageCompression.Location = new System.Drawing.Point(4, 22);
            this.tpImageCompression.Name = "tpImageCompression";
            this.tpImageCompression.Size = new System.Drawing.Size(529, 264);
            this.tpImageCompression.TabIndex = 1;
            this.tpImageCompression.Text = "Image compression";
            this.tpImageCompression.UseVisualStyleBackColor = true;
            // 
            // gbImageSize
            // 
            this.gbImageSize.Controls.Add(this.trbImageSize);
            this.gbImageSize.Controls.Add(this.chkReduceSize);
            this.gbImageSize.Location = new System.Drawing.Point(14, 148);
            this.gbImageSize.Name = "gbImageSize";
            this.gbImageSize.Size = new System.Drawing.Size(492, 107);
            this.gbImageSize.TabIndex = 5;
            this.gbImageSize.TabStop = false;
            this.gbImageSize.Text = "Image size";
            // 
            // trbImageSize
            // 
            this.trbImageSize.Enabled = false;
            this.trbImageSize.Location = new System.Drawing.Point(9, 52);
            this.trbImageSize.Maximum = 100;
            this.trbImageSize.Minimum = 1;
            this.trbImageSize.Name = "trbImageSize";
            this.trbImageSize.Size = new System.Drawing.Size(460, 45);
            this.trbImageSize.TabIndex = 2;
            this.trbImageSize.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trbImageSize.Value = 50;
            this.trbImageSize.ValueChanged += new System.EventHandler(this.trbImageSize_ValueChanged);
            // 
            // chkReduceSize
            // 
            this.chkReduceSize.AutoSize = true;
            this.chkReduceSize.Location = new System.Drawing.Point(9, 29);
            this.chkReduceSize.Name = "chkReduceSize";
            this.chkReduceSize.Size = new System.Drawing.Size(142, 17);
            this.chkReduceSize.TabIndex = 1;
            this.chkReduceSize.Text = "Reduce image size: 50%";
            this.chkReduceSize.UseVisualStyleBackColor = true;
            this.chkReduceSize.CheckedChanged += new System.EventHandler(this.chkReduceSize_CheckedChanged);
            // 
            // gbImageCompression
            // 
            this.gbImageCompression.Controls.Add(this.trbJPEGQualityFactor);
            this.gbImageCompression.Controls.Add(this.lblJPEGQuality);
            this.gbImageCompression.Controls.Add(this.chkJPEGAsOriginal);
            this.gbImageCompression.Location = new System.Drawing.Point(14, 14);
            this.gbImageCompression.Name = "gbImageCompression";
            this.gbImageCompression.Size = new System.Drawing.Size(490, 128);
            this.gbImageCompression.TabIndex = 4;
            this.gbImageCompression.TabStop = false;
            this.gbImageCompression.Text = "Image compression";
            // 
            // trbJPEGQualityFactor
            // 
            this.trbJPEGQualityFactor.Location = new System.Drawing.Point(9, 45);
            this.trbJPEGQualityFactor.Maximum = 100;
            this.trbJPEGQualityFactor.Minimum = 1;
            this.trbJPEGQualityFactor.Name = "trbJPEGQualityFactor";
            this.trbJPEGQualityFactor.Size = new System.Drawing.Size(460, 45);
            this.trbJPEGQualityFactor.TabIndex = 1;
            this.trbJPEGQualityFactor.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trbJPEGQualityFactor.Value = 75;
            this.trbJPEGQualityFactor.ValueChanged += new System.EventHandler(this.trbJPEGQualityFactor_ValueChanged);
            // 
            // lblJPEGQuality
            // 
            this.lblJPEGQuality.AutoSize = true;
            this.lblJPEGQuality.Location = new System.Drawing.Point(6, 29);
            this.lblJPEGQuality.Name = "lblJPEGQuality";
            this.lblJPEGQuality.Size = new System.Drawing.Size(93, 13);
            this.lblJPEGQuality.TabIndex = 2;
            this.lblJPEGQuality.Text = "JPEG quality: 75%";
            // 
            // chkJPEGAsOriginal
            // 
            this.chkJPEGAsOriginal.AutoSize = true;
            this.chkJPEGAsOriginal.Checked = true;
            this.chkJPEGAsOriginal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkJPEGAsOriginal.Location = new System.Drawing.Point(9, 96);
            this.chkJPEGAsOriginal.Name = "chkJPEGAsOriginal";
            this.chkJPEGAsOriginal.Size = new System.Drawing.Size(238, 17);
            this.chkJPEGAsOriginal.TabIndex = 0;
            this.chkJPEGAsOriginal.Text = "Import JPEG-images directly without changes";
            this.chkJPEGAsOriginal.UseVisualStyleBackColor = true;
            // 
            // tpViewerPreferences
            // 
            this.tpViewerPreferences.Controls.Add(this.lblPageModeDescription);
            this.tpViewerPreferences.Controls.Add(this.lblPageMode);
            this.tpViewerPreferences.Controls.Add(this.cbPageMode);
            this.tpViewerPreferences.Controls.Add(this.lblPageLayoutDescription);
            this.tpViewerPreferences.Controls.Add(this.lblPageLayout);
            this.tpViewerPreferences.Controls.Add(this.cbPageLayout);
            this.tpViewerPreferences.Location = new System.Drawing.Point(4, 22);
            this.tpViewerPreferences.Name = "tpViewerPreferences";
            this.tpViewerPreferences.Size = new System.Drawing.Size(529, 264);
            this.tpViewerPreferences.TabIndex = 2;
            this.tpViewerPreferences.Text = "Viewer preferences";
            this.tpViewerPreferences.UseVisualStyleBackColor = true;
            // 
            // lblPageLayout
            // 
            this.lblPageLayout.AutoSize = true;
            this.lblPageLayout.Location = new System.Drawing.Point(13, 12);
            this.lblPageLayout.Name = "lblPageLayout";
            this.lblPageLayout.Size = new System.Drawing.Size(63, 13);
            this.lblPageLayout.TabIndex = 1;
            this.lblPageLayout.Text = "Page layout";
            // 
            // cbPageLayout
            // 
            this.cbPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageLayout.FormattingEnabled = true;
            this.cbPageLayout.Items.AddRange(new object[] {
            "Single page",
            "One column",
            "Two column left",
            "Two column right",
            "Two page left",
            "Two page right"});
            this.cbPageLayout.Location = new System.Drawing.Point(16, 28);
            this.cbPageLayout.Name = "cbPageLayout";
            this.cbPageLayout.Size = new System.Drawing.Size(220, 21);
            this.cbPageLayout.TabIndex = 0;
            this.cbPageLayout.SelectedIndexChanged += new System.EventHandler(this.cbPageLayout_SelectedIndexChanged);
            // 
            // lblPageLayoutDescription
            // 
            this.lblPageLayoutDescription.AutoSize = true;
            this.lblPageLayoutDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPageLayoutDescription.Location = new System.Drawing.Point(13, 52);
            this.lblPageLayoutDescription.Name = "lblPageLayoutDescription";
            this.lblPageLayoutDescription.Size = new System.Drawing.Size(135, 13);
            this.lblPageLayoutDescription.TabIndex = 2;
            this.lblPageLayoutDescription.Text = "Display one page at a time.";
            // 
            // lblPageModeDescription
            // 
            this.lblPageModeDescription.AutoSize = true;
            this.lblPageModeDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPageModeDescription.Location = new System.Drawing.Point(13, 130);
            this.lblPageModeDescription.Name = "lblPageModeDescription";
            this.lblPageModeDescription.Size = new System.Drawing.Size(262, 13);
            this.lblPageModeDescription.TabIndex = 5;
            this.lblPageModeDescription.Text = "Neither document outline nor thumbnail images visible.";
            // 
            // lblPageMode
            // 
            this.lblPageMode.AutoSize = true;
            this.lblPageMode.Location = new System.Drawing.Point(13, 90);
            this.lblPageMode.Name = "lblPageMode";
            this.lblPageMode.Size = new System.Drawing.Size(61, 13);
            this.lblPageMode.TabIndex = 4;
            this.lblPageMode.Text = "Page mode";
            // 
            // cbPageMode
            // 
            this.cbPageMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageMode.FormattingEnabled = true;
            this.cbPageMode.Items.AddRange(new object[] {
            "Use none",
            "Use outlines",
            "Use thumbs",
            "Full screen",
            "Use optional content",
            "Use attachments"});
            this.cbPageMode.Location = new System.Drawing.Point(16, 106);
            this.cbPageMode.Name = "cbPageMode";
            this.cbPageMode.Size = new System.Drawing.Size(220, 21);
            this.cbPageMode.TabIndex = 3;
            this.cbPageMode.SelectedIndexChanged += new System.EventHandler(this.cbPageMode_SelectedIndexChanged);
            // 
            // ExportSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbcExport);
            this.Name = "ExportSettingsControl";
            this.Size = new System.Drawing.Size(543, 295);
            this.tbcExport.ResumeLayout(false);
            this.tpMetadata.ResumeLayout(false);
            this.tpMetadata.PerformLayout();
            this.tpImageCompression.ResumeLayout(false);
            this.gbImageSize.ResumeLayout(false);
            this.gbImageSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trbImageSize)).EndInit();
            this.gbImageCompression.ResumeLayout(false);
            this.gbImageCompression.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trbJPEGQualityFactor)).EndInit();
            this.tpViewerPreferences.ResumeLayout(false);
            this.tpViewerPreferences.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tbcExport;
        private System.Windows.Forms.TabPage tpMetadata;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.TextBox txtKeywords;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.TabPage tpImageCompression;
        private System.Windows.Forms.GroupBox gbImageSize;
        private System.Windows.Forms.TrackBar trbImageSize;
        private System.Windows.Forms.CheckBox chkReduceSize;
        private System.Windows.Forms.GroupBox gbImageCompression;
        private System.Windows.Forms.TrackBar trbJPEGQualityFactor;
        private System.Windows.Forms.Label lblJPEGQuality;
        private System.Windows.Forms.CheckBox chkJPEGAsOriginal;
        private System.Windows.Forms.TabPage tpViewerPreferences;
        private System.Windows.Forms.Label lblPageLayout;
        private System.Windows.Forms.ComboBox cbPageLayout;
        private System.Windows.Forms.Label lblPageModeDescription;
        private System.Windows.Forms.Label lblPageMode;
        private System.Windows.Forms.ComboBox cbPageMode;
        private System.Windows.Forms.Label lblPageLayoutDescription;
    }
}
