/*
 * Shows the outcome of a conversion in a fixed dialog. The caller sets the public size, duration
 * and checkbox fields and calls Translate with a translator before the form loads, because the
 * Load handler formats the two size labels through that translator. On load the fields become
 * label text. On closing, the checkbox state is copied back into dontShowResultMessage so the
 * caller can read it after the dialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using taldario.DynamicTranslator;

namespace taldario.Images2PDF
{
	public class ResultDialog : System.Windows.Forms.Form
	{		
		ITranslator translator;

		public long pdfFileSize;
		public long imagesFileSize;
		public TimeSpan tsDuration;
		public bool dontShowResultMessage = true;
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.GroupBox gbResultInfo;
		private System.Windows.Forms.Label lblCompressRateValue;
		private System.Windows.Forms.Label lblCompressRate;
		private System.Windows.Forms.Label lblPDFFileSizeValue;
		private System.Windows.Forms.Label lblPDFFileSize;
		private System.Windows.Forms.Label lblImagesFileSizeValue;
		private System.Windows.Forms.Label lblImagesFileSize;
		private System.Windows.Forms.CheckBox chkDontShowResultMessage;
        private Label lblRequiredTimeValue;
        private Label lblRequiredTime;

		public ResultDialog()
		{
			InitializeComponent();
		}

		// Event
		private void ResultDialog_Load(object sender, System.EventArgs e)
		{
			// Set Text for lblImagesFileSizeValue
			lblImagesFileSizeValue.Text = translator.GetFormattedTranslation(
				"taldario.Images2PDF.ResultDialog.Text", "lblImagesFileSizeValue", imagesFileSize);

			// Set Text for lblPDFFileSizeValue
			lblPDFFileSizeValue.Text = translator.GetFormattedTranslation(
				"taldario.Images2PDF.ResultDialog.Text", "lblPDFFileSizeValue", pdfFileSize);

			// Calculate CompressRate
			if (imagesFileSize != 0)
			{
				// The rate is the PDF size as a share of the image size: for example, 300 and 1200
				// bytes give 0.25, shown as "25.00%".
				double compressRate = (double)pdfFileSize / imagesFileSize;
				lblCompressRateValue.Text = string.Format("{0:0.00%}", compressRate);
			}
			else
			{
				// With no image size the ratio is undefined, so a dash is shown instead of
				// dividing by zero.
				lblCompressRateValue.Text = "-";
			}

			// Required Time
			TimeSpan ts = tsDuration;
			string daystring = "";
			if (ts.Days > 0)
			{
				daystring = ts.Days.ToString() + ".";
			}
			// Days appear only when nonzero. Hours are the 0–23 component, not the total: for
			// example, 1 day 2 h 3 min 4 s reads "1.02:03:04", while 2 h 3 min 4 s reads
			// "02:03:04".
			lblRequiredTimeValue.Text = daystring + ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");

			// Checkbox / Hide this message again
			if (dontShowResultMessage)
			{
				chkDontShowResultMessage.Checked = true;
			}
			else
			{
				chkDontShowResultMessage.Checked = false;
			}
		}

        // Event
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        // translates all strings depending on the current language
        public void Translate(ITranslator translator)
        {
            if (translator == null)
                return;

            // The translator is kept for the Load handler, which needs it for the formatted size
            // texts.
            this.translator = translator;
            translator.Translate(this);
        }

		// Event
		private void ResultDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Runs on every close path, including the Close button and Escape, so the field always
			// reflects the checkbox's final state.
			if (chkDontShowResultMessage.Checked)
			{
				dontShowResultMessage = true;
			}
			else
			{
				dontShowResultMessage = false;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region
		private void InitializeComponent()
		{
            this.btnClose = new System.Windows.Forms.Button();
            this.gbResultInfo = new System.Windows.Forms.GroupBox();
            this.lblRequiredTimeValue = new System.Windows.Forms.Label();
            this.lblRequiredTime = new System.Windows.Forms.Label();
            this.lblCompressRateValue = new System.Windows.Forms.Label();
            this.lblCompressRate = new System.Windows.Forms.Label();
            this.lblPDFFileSizeValue = new System.Windows.Forms.Label();
            this.lblPDFFileSize = new System.Windows.Forms.Label();
            this.lblImagesFileSizeValue = new System.Windows.Forms.Label();
            this.lblImagesFileSize = new System.Windows.Forms.Label();
            this.chkDontShowResultMessage = new System.Windows.Forms.CheckBox();
            this.gbResultInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(176, 163);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(104, 37);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // gbResultInfo
            // 
            this.gbResultInfo.Controls.Add(this.lblRequiredTimeValue);
            this.gbResultInfo.Controls.Add(this.lblRequiredTime);
            this.gbResultInfo.Controls.Add(this.lblCompressRateValue);
            this.gbResultInfo.Controls.Add(this.lblCompressRate);
            this.gbResultInfo.Controls.Add(this.lblPDFFileSizeValue);
            this.gbResultInfo.Controls.Add(this.lblPDFFileSize);
            this.gbResultInfo.Controls.Add(this.lblImagesFileSizeValue);
            this.gbResultInfo.Controls.Add(this.lblImagesFileSize);
            this.gbResultInfo.Location = new System.Drawing.Point(12, 12);
            this.gbResultInfo.Name = "gbResultInfo";
            this.gbResultInfo.Size = new System.Drawing.Size(268, 122);
            this.gbResultInfo.TabIndex = 3;
            this.gbResultInfo.TabStop = false;
            this.gbResultInfo.Text = "Result info";
            // 
            // lblRequiredTimeValue
            // 
            this.lblRequiredTimeValue.Location = new System.Drawing.Point(131, 100);
            this.lblRequiredTimeValue.Name = "lblRequiredTimeValue";
            this.lblRequiredTimeValue.Size = new System.Drawing.Size(123, 16);
            this.lblRequiredTimeValue.TabIndex = 16;
            this.lblRequiredTimeValue.Text = "0";
            this.lblRequiredTimeValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblRequiredTime
            // 
            this.lblRequiredTime.Location = new System.Drawing.Point(15, 100);
            this.lblRequiredTime.Name = "lblRequiredTime";
            this.lblRequiredTime.Size = new System.Drawing.Size(110, 16);
            this.lblRequiredTime.TabIndex = 15;
            this.lblRequiredTime.Text = "Required time:";
            this.lblRequiredTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCompressRateValue
            // 
            this.lblCompressRateValue.Location = new System.Drawing.Point(131, 75);
            this.lblCompressRateValue.Name = "lblCompressRateValue";
            this.lblCompressRateValue.Size = new System.Drawing.Size(123, 16);
            this.lblCompressRateValue.TabIndex = 14;
            this.lblCompressRateValue.Text = "0";
            this.lblCompressRateValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCompressRate
            // 
            this.lblCompressRate.Location = new System.Drawing.Point(15, 75);
            this.lblCompressRate.Name = "lblCompressRate";
            this.lblCompressRate.Size = new System.Drawing.Size(110, 16);
            this.lblCompressRate.TabIndex = 13;
            this.lblCompressRate.Text = "Compress rate:";
            this.lblCompressRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPDFFileSizeValue
            // 
            this.lblPDFFileSizeValue.Location = new System.Drawing.Point(131, 50);
            this.lblPDFFileSizeValue.Name = "lblPDFFileSizeValue";
            this.lblPDFFileSizeValue.Size = new System.Drawing.Size(123, 16);
            this.lblPDFFileSizeValue.TabIndex = 12;
            this.lblPDFFileSizeValue.Text = "0";
            this.lblPDFFileSizeValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPDFFileSize
            // 
            this.lblPDFFileSize.Location = new System.Drawing.Point(15, 50);
            this.lblPDFFileSize.Name = "lblPDFFileSize";
            this.lblPDFFileSize.Size = new System.Drawing.Size(110, 16);
            this.lblPDFFileSize.TabIndex = 11;
            this.lblPDFFileSize.Text = "PDF file size:";
            this.lblPDFFileSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblImagesFileSizeValue
            // 
            this.lblImagesFileSizeValue.Location = new System.Drawing.Point(131, 25);
            this.lblImagesFileSizeValue.Name = "lblImagesFileSizeValue";
            this.lblImagesFileSizeValue.Size = new System.Drawing.Size(123, 16);
            this.lblImagesFileSizeValue.TabIndex = 10;
            this.lblImagesFileSizeValue.Text = "0";
            this.lblImagesFileSizeValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblImagesFileSize
            // 
            this.lblImagesFileSize.Location = new System.Drawing.Point(15, 25);
            this.lblImagesFileSize.Name = "lblImagesFileSize";
            this.lblImagesFileSize.Size = new System.Drawing.Size(110, 16);
            this.lblImagesFileSize.TabIndex = 9;
            this.lblImagesFileSize.Text = "Images file size:";
            this.lblImagesFileSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkDontShowResultMessage
            // 
            this.chkDontShowResultMessage.AutoSize = true;
            this.chkDontShowResultMessage.Location = new System.Drawing.Point(12, 140);
            this.chkDontShowResultMessage.Name = "chkDontShowResultMessage";
            this.chkDontShowResultMessage.Size = new System.Drawing.Size(175, 17);
            this.chkDontShowResultMessage.TabIndex = 4;
            this.chkDontShowResultMessage.Text = "Don\'t show this message again.";
            this.chkDontShowResultMessage.UseVisualStyleBackColor = true;
            // 
            // ResultDialog
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(288, 212);
            this.Controls.Add(this.chkDontShowResultMessage);
            this.Controls.Add(this.gbResultInfo);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResultDialog";
            this.ShowInTaskbar = false;
            this.Text = "ResultDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ResultDialog_FormClosing);
            this.Load += new System.EventHandler(this.ResultDialog_Load);
            this.gbResultInfo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
