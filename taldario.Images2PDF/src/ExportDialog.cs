/*
 * Lets the user choose a target PDF name and export options, then builds the PDF from the images
 * list on a BackgroundWorker. Export reads the settings control into an ExportParameters object
 * and starts the worker. DoWork fills the shared Document with one page per image, reusing an
 * image object when the same file and frame recur, and saves it to a temporary file. Progress from
 * the loop and from Document's own event goes through ReportProgress to the status strip. After
 * closing, callers read exported, tempFilename, the sizes and the duration from the public fields.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using taldario.Images2PDF;
using taldario.DynamicTranslator;
using System.Drawing.Imaging;
using taldario.Tools;
using System.Drawing.Drawing2D;

namespace taldario.Images2PDF
{
	public class ExportDialog : Form
	{
		/// <summary>
		/// The one Document this dialog writes into. Its progress event is wired to Status in the
		/// constructor, and Cancel sets its stopSaving flag.
		/// </summary>
		private Document document = new Document();
		private Convert convert = new Convert();
		
		private ITranslator translator;

		/// <summary>
		/// Pages to export, in order; must be set before Export. During the run, an entry's
		/// frameIndex is set to 0 for a resized image and restored at the end of that iteration.
		/// </summary>
		public List<Image> images;
		/// <summary>
		/// Path of the saved PDF, which is a temporary file and not exportFilename. It is set only
		/// when the loop finishes and Save is reached.
		/// </summary>
		public string tempFilename;
		public string exportFilename;
		/// <summary>
		/// True only after a run that was neither cancelled nor stopped by an uncaught error, and
		/// whose document reports isSaved.
		/// </summary>
		public bool exported;
		public bool stopProcessing;
		public long pdfFileSize;
		/// <summary>
		/// Sum of fileSize over distinct source files, each counted once however many frames or
		/// pages use it.
		/// </summary>
		public long imagesFileSize;
		private TimeSpan tsStart;
		/// <summary>
		/// Time from the Export click to completion, set only when the worker ends without
		/// cancellation or an uncaught error.
		/// </summary>
		public TimeSpan tsDuration;
		
		private IContainer components;
		private GroupBox gbFileName;
		private Button btnFilename;
		private TextBox txtFilename;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel tsslStatus;
		private ToolStripProgressBar tspbStatus;
		private BackgroundWorker bgwCreatePDF;
		private Button btnCancel;
		private Button btnExport;
		private ExportSettingsControl exportSettingsControl;
		private ToolStripStatusLabel toolStripStatusLabel1;

		public ExportDialog(Images2PDFSettingsData images2PDFSettingsData)
		{
			this.InitializeComponent();

			this.exportSettingsControl.SetExportSettings(new Images2PDFSettingsData(images2PDFSettingsData));
			this.document.progressEventHandler += new Document.ProgressEventHandler(this.Status);
		}

		void ExportDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing while the worker runs only requests cancellation and keeps the form open.
			// RunWorkerCompleted closes the form afterwards, unless it reports an uncaught error.
			if (this.bgwCreatePDF.IsBusy)
			{
				this.bgwCreatePDF.CancelAsync();
				e.Cancel = true;
			}
		}
		
		/// <summary>
		/// Because this button has DialogResult.Cancel, clicking it on a modal dialog also starts
		/// closing the form, which FormClosing holds back while the worker is busy.
		/// </summary>
		void btnCancel_Click(object sender, EventArgs e)
		{
			if (this.bgwCreatePDF.IsBusy)
			{
				// stopSaving is handed to the document, while CancelAsync is polled by DoWork
				// before the loop and after each image.
				this.document.stopSaving = true;
				this.bgwCreatePDF.CancelAsync();
			}
			else
			{
				this.Close();
			}
		}

		void btnFilename_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.CheckPathExists = true;
				// Requires Translate to have set the translator first. The filter reads
				// "<translated label> (*.pdf)|*.pdf".
				saveFileDialog.Filter = translator.GetTranslation("taldario.Images2PDF.ExportDialog.Text", "PDFFiles") + " (*.pdf)|*.pdf";

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					exportFilename = saveFileDialog.FileName;
					txtFilename.Text = exportFilename;
					// Export stays disabled until a target name has been chosen here.
					btnExport.Enabled = true;
				}
			}
		}

		void btnExport_Click(object sender, EventArgs e)
		{
			// Disabling the button prevents a second RunWorkerAsync on the busy worker, which
			// would throw InvalidOperationException.
			this.btnExport.Enabled = false;
			this.tspbStatus.Visible = true;
			this.tsslStatus.Visible = true;

			int reducedResolution;

			Images2PDFSettingsData settings = exportSettingsControl.GetExportSettings();

			// A value of 100 means no resizing, because DoWork only resamples when
			// ReducedResolution differs from 100. For example, 50 halves each pixel dimension.
			if (settings.ExportSettings.PDFSettings.reduceImageSize)
				reducedResolution = settings.ExportSettings.PDFSettings.reduceImageSizePercentage;
			else
				reducedResolution = 100;
			
			ExportParameters exportParameters = new ExportParameters();
			exportParameters.JPEGQuality = settings.ExportSettings.PDFSettings.jpegQualityFactor;
			// The settings flag means "keep JPEGs as they are", so re-compression is its inverse.
			exportParameters.JPEGReCompression = !settings.ExportSettings.PDFSettings.jpegLeaveAsOriginal;
			exportParameters.ReducedResolution = reducedResolution;
			exportParameters.Author = settings.ExportSettings.PDFSettings.author;
			exportParameters.Keywords = settings.ExportSettings.PDFSettings.keywords;
			exportParameters.Subject = settings.ExportSettings.PDFSettings.subject;
			exportParameters.Title = settings.ExportSettings.PDFSettings.title;
			exportParameters.PageLayout = settings.ExportSettings.PDFSettings.pageLayout;
			exportParameters.PageMode = settings.ExportSettings.PDFSettings.pageMode;

			// RunWorkerCompleted subtracts this start time from the end time to get tsDuration.
			this.tsStart = new TimeSpan(DateTime.Now.Ticks);

			// The parameters reach DoWork as e.Argument, so the worker thread reads no settings
			// controls.
			this.bgwCreatePDF.RunWorkerAsync(exportParameters);
		}

		/// <summary>
		/// Turns a step count into a percentage; step 3 of 12 gives 25. A negative step or a zero
		/// MaxSteps leaves the value at 0, which keeps the bar inside its 0–100 range.
		/// </summary>
		void ProgressChanged(object sender, ProgressEventArgs e)
		{
			int percent = 0;
			
			if (e.CurrentStep >= 0 && e.MaxSteps > 0)
				percent = (int)(e.CurrentStep * 1.0 / e.MaxSteps * 100);
			
			this.tspbStatus.Value = percent;
			this.tsslStatus.Text = e.Description;
		}

		void bgwCreatePDF_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// e.Cancelled is true only when DoWork set e.Cancel at a CancellationPending check.
			// The form then closes without recording a duration.
			if (e.Cancelled)
			{
				this.Close();
				return;
			}
			else if (e.Error != null)
			{
				// Only exceptions that escape DoWork land here, and the form stays open.
				// Exceptions that DoWork catches are shown there, and the run then completes
				// normally.
				MessageBox.Show(translator.GetFormattedTranslation("Messages", "Message007", e.Error.Message, e.Error.Source, e.Error.GetType().ToString(), e.Error.StackTrace));
				return;
			}
			else
			{
				// A normal completion also follows a caught exception, so exported depends on the
				// document's own isSaved flag.
				if (document.isSaved)
					this.exported = true;
			}

			this.tsDuration = new TimeSpan(DateTime.Now.Ticks).Subtract(this.tsStart);
			
			this.Close();
		}

		void bgwCreatePDF_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Runs on the UI thread. UserState must be a string, and the percentage must stay
			// within 0–100 or setting Value throws.
			this.tspbStatus.Value = e.ProgressPercentage;
			this.tsslStatus.Text = (string)e.UserState;
		}

		void bgwCreatePDF_DoWork(object sender, DoWorkEventArgs e)
		{
			ExportParameters exportParameters = (ExportParameters)e.Argument;
			this.bgwCreatePDF.ReportProgress(0, this.translator.GetFormattedTranslation("taldario.Images2PDF.ExportDialog.Text", "BuildPdf"));
			
			this.document.Title = exportParameters.Title;
			this.document.Author = exportParameters.Author;
			this.document.Subject = exportParameters.Subject;
			this.document.Keywords = exportParameters.Keywords;

			// Creator is the executing assembly's name followed by "(Version x.y.z.w)".
			this.document.Creator = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " (Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + ")";
			
			this.document.pageLayout = exportParameters.PageLayout;
			this.document.pageMode = exportParameters.PageMode;
			
			this.document.useAdditionalFlateEncoding = true;

			// This first cancellation check comes before any page is built.
			if (this.bgwCreatePDF.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
						
			Document.Page page;
			Document.Image pdfImage;
			
			double width;
			double height;
			
			int imageObjectNumber;
			int pageObjectNumber;
			string filename = "";
			List<string> tempFiles = new List<string>();

			try
			{
				List<ImageDataObject> imageObjectList = new List<ImageDataObject>();
				Dictionary<string, int> imageDictionary = new Dictionary<string, int>();

				for (int ctr = 0; ctr < images.Count; ctr++)
				{
					// Saved here because a resized image rewrites frameIndex to 0.
					int originalIndex = images[ctr].frameIndex;

					bool useReCompression = exportParameters.JPEGReCompression;

					filename = images[ctr].fileName;
					
					bool fileExist = File.Exists(filename);
					bool fileNameExist = false;
					bool uniqueImageFileName = false;
					// One entry per distinct file, since each of its frames carries the whole file's
					// size; their sizes are summed into imagesFileSize after saving.
					ImageDataObject imageDataObject = new ImageDataObject(filename.ToLower(), images[ctr].fileSize, images[ctr].frameIndex);

					foreach (ImageDataObject temp in imageObjectList)
					{
						if (temp.fileName.Equals(filename, StringComparison.CurrentCultureIgnoreCase))
						{
							fileNameExist = true;
							break;
						}
					}

                    // Only a file not seen before counts as unique.
                    if (!fileNameExist)
                        uniqueImageFileName = true;

                    if (uniqueImageFileName)
					    imageObjectList.Add(imageDataObject);

					// Reports progress before loading image ctr. The 4th of 12 images (ctr 3)
					// reports 25.
					int pos = (int)(ctr * 1.0 / images.Count * 100);
					this.bgwCreatePDF.ReportProgress(pos, this.translator.GetFormattedTranslation("taldario.Images2PDF.ExportDialog.Text", "AddImage", Path.GetFileName(filename)));

					// The image is loaded only to read its size and resolution. It is disposed
					// before the page is built, and Document.Image later receives just the
					// filename.
					using (System.Drawing.Image image = System.Drawing.Image.FromFile(filename))
					{
						int origWidth = image.Width;
						int origHeight = image.Height;

						float hRes = taldario.Tools.Tools.Dpi(image.HorizontalResolution);
						float vRes = taldario.Tools.Tools.Dpi(image.VerticalResolution);
						// Page size in millimetres is pixels ÷ dpi × 25.4; 2480 px at 300 dpi
						// gives about 210 mm.
						width = origWidth * 1.0 / hRes * 2.54 * 10;
						height = origHeight * 1.0 / vRes * 2.54 * 10;
						
						if (exportParameters.ReducedResolution != 100)
						{
							string tempFile = Path.GetTempFileName();
							// Registered before ResizeImage runs, so the finally block deletes the
							// file even if resizing throws.
							tempFiles.Add(tempFile);
							
							// Target pixel size as a percentage of the frame; 50 on 2480×3508
							// gives 1240×1754.
							int sizeX = (int)(exportParameters.ReducedResolution/100d*image.Width);
							int sizeY = (int)(exportParameters.ReducedResolution/100d*image.Height);
							
							Size reduceSize = new Size(sizeX, sizeY);
							
							Size realSize;
							
							taldario.Tools.Tools.ResizeImage(image, images[ctr].frameIndex, tempFile, reduceSize, out realSize);

							images[ctr].frameIndex = 0; // new image has only one frame!
							
							filename = tempFile;

							// Uses the size the resize actually produced, divided by the source
							// DPI reduced by the same ratio, so the page keeps its size.
							width = realSize.Width * 1.0 / (hRes * realSize.Width / origWidth) * 2.54 * 10;
							// 1754 px ÷ (300 × 1754/3508 = 150 dpi) × 25.4 ≈ 297 mm, the same
							// height as before resizing.
							height = realSize.Height * 1.0 / (vRes * realSize.Height / origHeight) * 2.54 * 10;
							
							// The resized temp file is embedded without JPEG re-compression,
							// whatever the setting.
							useReCompression = false;
						}
					}

					// With original paper size the page takes the image's own size. Width and
					// height are swapped for any rotation other than 0 or 180.
					if (images[ctr].paperSize == PaperSize.Original)
					{
						if (images[ctr].rotation == 0 || images[ctr].rotation == 180)
							page = new Document.Page(width, height, images[ctr].backgroundColor);
						else
							page = new Document.Page(height, width, images[ctr].backgroundColor);
					}
					else
					{
						// With fixed paper, the page size comes from the paper format and
						// orientation, and the image is fitted into it below.
						page = new Document.Page(
							Paper.Width(images[ctr].paperSize, images[ctr].paperOrientation),
							Paper.Height(images[ctr].paperSize, images[ctr].paperOrientation), images[ctr].backgroundColor);
					}

					// The returned object number later links the page to its image.
					pageObjectNumber = this.document.AddPDFObject(page);
						
					// The key is the lowercased path plus the frame, for example "c:\in\a.tif|2".
					// The same frame met again reuses one image object across pages. Resized
					// entries have a fresh temp path and never match.
					if (!imageDictionary.ContainsKey(filename.ToLower()+"|"+images[ctr].frameIndex.ToString()))
					{
						pdfImage = new Document.Image(filename, images[ctr].frameIndex, useReCompression, exportParameters.JPEGQuality, images[ctr].rotation);

						imageObjectNumber = this.document.AddPDFObject(pdfImage);
						
						imageDictionary.Add(filename.ToLower()+"|"+images[ctr].frameIndex.ToString(), imageObjectNumber);
					}
					else
					{
						imageObjectNumber = imageDictionary[filename.ToLower()+"|"+images[ctr].frameIndex.ToString()];
					}

					if (images[ctr].paperSize == PaperSize.Original)
					{
						// The image fills the page from its origin, using the same swapped
						// dimensions as the page.
						if (images[ctr].rotation == 0 || images[ctr].rotation == 180)
							this.document.AddImageToPage(imageObjectNumber, pageObjectNumber, 0, 0, width, height, images[ctr].cutLines, images[ctr].rotation);
						else
							this.document.AddImageToPage(imageObjectNumber, pageObjectNumber, 0, 0, height, width, images[ctr].cutLines, images[ctr].rotation);
					}
					else
					{
						double destX=0, destY=0, destSizeX=0, destSizeY=0;
						// Borders stay at zero unless the entry has useBorders set.
						Borders borders = new Borders(0, 0, 0, 0);

						if (images[ctr].useBorders)
							borders = images[ctr].borders;

						// AdjustObjectBox gets the image size as it will appear after rotation and
						// returns the image's position and size on the paper.
						if (images[ctr].rotation == 0 || images[ctr].rotation == 180)
							DrawingTools.AdjustObjectBox(
								width,
								height,
								Paper.Width(images[ctr].paperSize, images[ctr].paperOrientation),
								Paper.Height(images[ctr].paperSize, images[ctr].paperOrientation),
								out destX, out destY, out destSizeX, out destSizeY, borders);
						else
						{
							DrawingTools.AdjustObjectBox(
								height,
								width,
								Paper.Width(images[ctr].paperSize, images[ctr].paperOrientation),
								Paper.Height(images[ctr].paperSize, images[ctr].paperOrientation),
								out destX, out destY, out destSizeX, out destSizeY, borders);
						}

						this.document.AddImageToPage(
							imageObjectNumber,
							pageObjectNumber,
							destX,
							destY,
							destSizeX,
							destSizeY,
							images[ctr].cutLines, images[ctr].rotation);
					}

					images[ctr].frameIndex = originalIndex;
					
					// Returning inside the try block still runs finally, so temp files are deleted
					// on cancel too.
					if (this.bgwCreatePDF.CancellationPending)
					{
						e.Cancel = true;
						return;
					}
				}

				// The PDF goes to a new temporary file; callers take the path from tempFilename.
				tempFilename = Path.GetTempFileName();

				// Save's return value is kept as the PDF size.
				this.pdfFileSize = document.Save(tempFilename);

				this.imagesFileSize = 0;
				foreach (ImageDataObject imageDataObject in imageObjectList)
				{
					this.imagesFileSize += imageDataObject.fileSize;
				}
			}
			catch (FileNotFoundException)
			{
				// filename is whichever path was set last, which may be a resize temp file.
				MessageBox.Show(translator.GetFormattedTranslation("Messages", "Message019", filename), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (System.Exception ex)
			{
				// Because the exception is handled here, RunWorkerCompleted sees no Error and
				// closes the form.
				MessageBox.Show(translator.GetFormattedTranslation("Messages", "Message001", ex.Message, ex.GetType().ToString(), ex.StackTrace, ex.Source), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// The reduced temp files are only needed until the document is saved.
				foreach (string tempFile in tempFiles)
					File.Delete(tempFile);
			}
		}

		public void Translate(ITranslator translator)
		{
			// Must run before Export or the file button, because both use translator. A null
			// translator leaves everything unchanged.
			if(translator != null)
			{
				this.translator = translator;
				translator.Translate(this);
				this.exportSettingsControl.Translate(translator);

				string section = "taldario.Images2PDF.Pdf.Text";

				// These texts are assigned through the Document type, not through this dialog's
				// document instance.
				Document.Messages.Cancelled = translator.GetFormattedTranslation(section, "Cancelled");
				Document.Messages.CatalogObject = translator.GetFormattedTranslation(section, "CatalogObject");
				Document.Messages.ContentStreamObject = translator.GetFormattedTranslation(section, "ContentStreamObject");
				Document.Messages.DictionaryObject = translator.GetFormattedTranslation(section, "DictionaryObject");
				Document.Messages.EOF = translator.GetFormattedTranslation(section, "EOF");
				Document.Messages.FileObject = translator.GetFormattedTranslation(section, "FileObject");
				Document.Messages.ImageObject = translator.GetFormattedTranslation(section, "ImageObject");
				Document.Messages.InfoObject = translator.GetFormattedTranslation(section, "InfoObject");
				Document.Messages.Initialization = translator.GetFormattedTranslation(section, "Initialization");
				Document.Messages.PageContentLink = translator.GetFormattedTranslation(section, "PageContentLink");
				Document.Messages.PageImageLink = translator.GetFormattedTranslation(section, "PageImageLink");
				Document.Messages.PageObject = translator.GetFormattedTranslation(section, "PageObject");
				Document.Messages.PagesObject = translator.GetFormattedTranslation(section, "PagesObject");
				Document.Messages.Ready = translator.GetFormattedTranslation(section, "Ready");
				Document.Messages.StartXref = translator.GetFormattedTranslation(section, "StartXref");
				Document.Messages.Trailer = translator.GetFormattedTranslation(section, "Trailer");
				Document.Messages.Write = translator.GetTranslation(section, "Write");
				Document.Messages.WriteEOF = translator.GetFormattedTranslation(section, "WriteEOF");
				Document.Messages.WriteHeader = translator.GetFormattedTranslation(section, "WriteHeader");
				Document.Messages.WriteStartXref = translator.GetFormattedTranslation(section, "WriteStartXref");
				Document.Messages.WriteTrailer = translator.GetFormattedTranslation(section, "WriteTrailer");
				Document.Messages.WriteXrefTable = translator.GetFormattedTranslation(section, "WriteXrefTable");
				Document.Messages.XrefTable = translator.GetFormattedTranslation(section, "XrefTable");
			}
		}
		
		void Status(object sender, ProgressEventArgs e)
		{
			int percent;
			
			// Bridges Document's progress event to the worker; step 5 of 20 gives 25, and a zero
			// MaxSteps gives 0. ReportProgress hands the value to bgwCreatePDF_ProgressChanged on
			// the UI thread.
			if (e.MaxSteps > 0)
				percent = (int)(e.CurrentStep * 1.0 / e.MaxSteps * 100);
			else
				percent = 0;
			
			this.bgwCreatePDF.ReportProgress(percent, e.Description);
		}

		/// <summary>
		/// Returns what the settings control currently holds, for the caller to store.
		/// </summary>
		public Images2PDFSettingsData GetExportSettings()
		{
			return this.exportSettingsControl.GetExportSettings();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Export starts disabled, and the status label and bar stay hidden until
		/// an export begins. The worker reports progress and supports cancellation, which
		/// ReportProgress and CancelAsync require.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbFileName = new System.Windows.Forms.GroupBox();
			this.btnFilename = new System.Windows.Forms.Button();
			this.txtFilename = new System.Windows.Forms.TextBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.tsslStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.tspbStatus = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnExport = new System.Windows.Forms.Button();
			this.bgwCreatePDF = new System.ComponentModel.BackgroundWorker();
			this.exportSettingsControl = new ExportSettingsControl();
			this.gbFileName.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbFileName
			// 
			this.gbFileName.Controls.Add(this.btnFilename);
			this.gbFileName.Controls.Add(this.txtFilename);
			this.gbFileName.Location = new System.Drawing.Point(12, 321);
			this.gbFileName.Name = "gbFileName";
			this.gbFileName.Size = new System.Drawing.Size(537, 54);
			this.gbFileName.TabIndex = 1;
			this.gbFileName.TabStop = false;
			this.gbFileName.Text = "Filename";
			// 
			// btnFilename
			// 
			this.btnFilename.Location = new System.Drawing.Point(491, 20);
			this.btnFilename.Name = "btnFilename";
			this.btnFilename.Size = new System.Drawing.Size(41, 20);
			this.btnFilename.TabIndex = 1;
			this.btnFilename.Text = "....";
			this.btnFilename.UseVisualStyleBackColor = true;
			this.btnFilename.Click += new System.EventHandler(this.btnFilename_Click);
			// 
			// txtFilename
			// 
			this.txtFilename.Location = new System.Drawing.Point(18, 20);
			this.txtFilename.Name = "txtFilename";
			this.txtFilename.ReadOnly = true;
			this.txtFilename.Size = new System.Drawing.Size(460, 20);
			this.txtFilename.TabIndex = 0;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslStatus,
            this.tspbStatus,
            this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 420);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(567, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// tsslStatus
			// 
			this.tsslStatus.AutoSize = false;
			this.tsslStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.tsslStatus.Name = "tsslStatus";
			this.tsslStatus.Size = new System.Drawing.Size(250, 17);
			this.tsslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsslStatus.Visible = false;
			// 
			// tspbStatus
			// 
			this.tspbStatus.Name = "tspbStatus";
			this.tspbStatus.Size = new System.Drawing.Size(200, 16);
			this.tspbStatus.Visible = false;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(444, 381);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(105, 36);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnExport
			// 
			this.btnExport.Enabled = false;
			this.btnExport.Location = new System.Drawing.Point(318, 381);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(105, 36);
			this.btnExport.TabIndex = 4;
			this.btnExport.Text = "Export";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// bgwCreatePDF
			// 
			this.bgwCreatePDF.WorkerReportsProgress = true;
			this.bgwCreatePDF.WorkerSupportsCancellation = true;
			this.bgwCreatePDF.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwCreatePDF_DoWork);
			this.bgwCreatePDF.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwCreatePDF_ProgressChanged);
			this.bgwCreatePDF.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwCreatePDF_RunWorkerCompleted);
			// 
			// exportSettingsControl
			// 
			this.exportSettingsControl.Location = new System.Drawing.Point(12, 12);
			this.exportSettingsControl.Name = "exportSettingsControl";
			this.exportSettingsControl.Size = new System.Drawing.Size(543, 303);
			this.exportSettingsControl.TabIndex = 5;
			// 
			// ExportDialog
			// 
			this.AcceptButton = this.btnExport;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(567, 442);
			this.Controls.Add(this.exportSettingsControl);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.gbFileName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportDialog";
			this.Text = "Export";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportDialog_FormClosing);
			this.gbFileName.ResumeLayout(false);
			this.gbFileName.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
