using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using taldario.Tools;
using taldario.Images2PDF;

namespace taldario.Images2PDF
{
    /// <summary>
    /// Defines the convert with callback events
    /// </summary>
    public class Convert
    {
        /// <summary>
        /// Stops the convert process
        /// </summary>
        public bool stopConverting = false;
        

        /// <summary>
        /// These totals add up across calls and are never reset, so a reused instance reports sums
        /// over all runs.
        /// </summary>
        public long importFilesSize = 0L;
        public long exportFileSize = 0L;

        /// <summary>
        /// Defines the method that will handle the convert event
        /// </summary>
        public delegate void ConvertEventHandler(object sender, ProgressEventArgs e);

        /// <summary>
        /// Defines the event, called to indicate the convert progress
        /// </summary>
        public event ConvertEventHandler convertEventHandler;

        /// <summary>
        /// The document class
        /// </summary>
        private Document document = new Document();

        /// <summary>
        /// Creates a new convert class with status callback events
        /// </summary>
        public Convert()
        {
        }

        /// <summary>
        /// The progress event for the used document class
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The pass through progress description</param>
        private void Status(object sender, ProgressEventArgs e)
        {
            this.SendStatus(e.CurrentStep, e.MaxSteps, e.Description);
        }

        /// <summary>
        /// Sends an status event
        /// </summary>
        /// <param name="currentStep">The current progress step</param>
        /// <param name="maxSteps">The maximum number of steps</param>
        /// <param name="description">The description string</param>
        private void SendStatus(int currentStep, int maxSteps, string description)
        {
            if (convertEventHandler != null)
                convertEventHandler(this, new ProgressEventArgs(currentStep, maxSteps, description));
        }


        /// <summary>
        /// Deletion errors are swallowed, so a file that cannot be deleted stays behind and the
        /// rest of the list is still deleted.
        /// </summary>
        private void CleanUpTempFiles(List<string> fileNames)
        {
            foreach (string f in fileNames)
            {
                try
                {
                    File.Delete(f);
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Passes the cancel request on to the document so a save that is already running can stop
        /// too.
        /// </summary>
        private void timer_Tick(Object state)
        {
            if (stopConverting)
            {
                document.stopSaving = true;
            }
        }


        /// <summary>
        /// Converts the images to an PDF file
        /// </summary>
        /// <param name="images">Images to be converted to PDF</param>
        /// <param name="pdfSettings">PDF settings</param>
        /// <param name="destinationFileName">Destination PDF file name</param>
        /// <returns>Returns 0 if convert is successful, -1 if canceled and -2 if an out of memory exception is occurred</returns>
        public int ConvertImages2PDF(List<Image> images, PDFSettings pdfSettings, string destinationFileName)
        {
            string inputFileName = "";
            List<string> tempFiles = new List<string>();
            try
            {
                stopConverting = false;

                // Every call builds a new document, so a reused instance writes only this call's
                // pages and sends each status once.
                document = new Document();
                document.progressEventHandler += Status;
                document.Title = pdfSettings.title;
                document.Author = pdfSettings.author;
                document.Subject = pdfSettings.subject;
                document.Keywords = pdfSettings.keywords;
                document.Creator = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " (Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + ")";
                document.useAdditionalFlateEncoding = true;
                document.pageLayout = pdfSettings.pageLayout;
                document.pageMode = pdfSettings.pageMode;

                if (stopConverting)
                {
                    SendStatus(-1, 0, "Canceled");
                    return -1;
                }

                // Negative steps are status codes rather than progress: -4 starts a stage, -3 ends
                // one, -1 means cancelled, -2 means an error.
                SendStatus(-4, 0, "Step 1 of 2: Build pdf");
                //load images
                bool allowPDFJPEGFilter = !pdfSettings.jpegLeaveAsOriginal;
                for (int i = 0; i < images.Count; i++)
                {
                    inputFileName = images[i].fileName;
                    FileInfo fileInfo = new FileInfo(inputFileName);
                    importFilesSize += fileInfo.Length;

                    string description = "Build pdf: Add image \"" + Path.GetFileName(inputFileName) + "\"";
                    if (images[i].framesCount > 1)
                        SendStatus(i + 1, images.Count, description + " (" + (images[i].frameIndex + 1) + ")");
                    else
                        SendStatus(i + 1, images.Count, description);

                    int rotation = images[i].rotation;
                    double width;
                    double height;
                    using (System.Drawing.Image img = System.Drawing.Image.FromFile(inputFileName))
                    {
                        if (rotation == 90)
                            img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        if (rotation == 180)
                            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        if (rotation == 270)
                            img.RotateFlip(RotateFlipType.Rotate270FlipNone);

                        // The resolutions are read before resizing so the size of a reduced image
                        // can be worked out from the source dpi.
                        float hRes = taldario.Tools.Tools.Dpi(img.HorizontalResolution);
                        float vRes = taldario.Tools.Tools.Dpi(img.VerticalResolution);

                        // Converts pixels to millimetres: pixels / dpi gives inches, times 25.4
                        // gives mm, e.g. 2480 px at 300 dpi is about 210 mm.
                        width = (double)img.Width / hRes * 2.54 * 10;
                        height = (double)img.Height / vRes * 2.54 * 10;

                        if (pdfSettings.reduceImageSize)
                        {
                            string tempFileName = Path.GetTempFileName();
                            tempFiles.Add(tempFileName);
                            // The percentage scales each side, e.g. 50 on a 2000 x 1000 image
                            // gives 1000 x 500 pixels.
                            int newW = (int)System.Math.Round((pdfSettings.reduceImageSizePercentage / 100d) * img.Width);
                            int newH = (int)System.Math.Round((pdfSettings.reduceImageSizePercentage / 100d) * img.Height);
                            Size newSize = new System.Drawing.Size(newW, newH);
                            Size finalSize;
                            taldario.Tools.Tools.ResizeImage(img, images[i].frameIndex, tempFileName, newSize, out finalSize);
                            // The resized temp file holds only the chosen frame, so the frame
                            // index must point to its first frame from here on.
                            images[i].frameIndex = 0;
                            inputFileName = tempFileName;
                            // The reduced image keeps the page size: its resolution is reduced by the
                            // same ratio as its pixels.
                            width = finalSize.Width / ((double)hRes * finalSize.Width / img.Width) * 2.54 * 10;
                            height = finalSize.Height / ((double)vRes * finalSize.Height / img.Height) * 2.54 * 10;
                            // The temp file has been re-encoded, so the original JPEG data can no
                            // longer be passed through and the JPEG filter is turned off for all
                            // later images too.
                            allowPDFJPEGFilter = false;
                            // The temp file was made from the turned image, so it is not turned again.
                            rotation = 0;
                        }

                        img.Dispose();
                    }
                    // Forces the decoded bitmap to be freed before the next image is loaded, to
                    // keep peak memory low with large images.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    Document.Page pdfPage;
                    // With no paper the page takes the image's own size in mm; otherwise the image
                    // is fitted inside the paper and its borders.
                    if (images[i].paperSize == PaperSize.Original)
                        pdfPage = new Document.Page(width, height, images[i].backgroundColor);
                    else
                        pdfPage = new Document.Page(Paper.Width(images[i].paperSize, images[i].paperOrientation), Paper.Height(images[i].paperSize, images[i].paperOrientation), images[i].backgroundColor);
                    Document.Image pdfImage = new Document.Image(inputFileName, images[i].frameIndex, allowPDFJPEGFilter, pdfSettings.jpegQualityFactor, images[i].rotation);

                    int pageObjectNumber = document.AddPDFObject(pdfPage);
                    int imageObjectNumber = document.AddPDFObject(pdfImage);
                    if (images[i].paperSize == PaperSize.Original)
                        document.AddImageToPage(imageObjectNumber, pageObjectNumber, 0, 0, width, height, images[i].cutLines, rotation);
                    else
                    {
                        double newLeft;
                        double newTop;
                        double newWidth;
                        double newHeight;
                        // Borders are zero unless the image asks for them, so the image then fills
                        // the paper up to its edges.
                        Borders borders = new Borders(0, 0, 0, 0);
                        if (images[i].useBorders)
                            borders = images[i].borders;
                        int paperWidth = Paper.Width(images[i].paperSize, images[i].paperOrientation);
                        int paperHeight = Paper.Height(images[i].paperSize, images[i].paperOrientation);
                        DrawingTools.AdjustObjectBox(width, height, paperWidth, paperHeight, out newLeft, out newTop, out newWidth, out newHeight, borders);
                        document.AddImageToPage(imageObjectNumber, pageObjectNumber, newLeft, newTop, newWidth, newHeight, images[i].cutLines, rotation);
                    }

                    if (stopConverting)
                    {
                        SendStatus(-1, 0, "Canceled");
                        return -1;
                    }
                }
                SendStatus(-3, 0, "Step 1 of 2: Finish");

                //save file
                SendStatus(-4, 0, "Step 2 of 2: Save pdf to file \"" + destinationFileName + "\"");
                long fileSize = 0L;
                // The timer hands a cancel request on to the running Save.
                using (new System.Threading.Timer(timer_Tick, null, 0, 100))
                    fileSize = document.Save(destinationFileName);
                // A size of zero is taken to mean the save was stopped, so no finish status is
                // sent and the convert counts as cancelled.
                if (fileSize != 0L)
                    SendStatus(-3, 0, "Step 2 of 2: Finish");
                exportFileSize = fileSize;

                return fileSize != 0L ? 0 : -1;
            }
            catch (OutOfMemoryException)
            {
                SendStatus(-2, 0, "Image \"" + inputFileName + "\" is invalid.");
                return -2;
            }
            finally
            {
                // The reduced temp files are deleted after every run, once the document is saved,
                // stopped or failed.
                CleanUpTempFiles(tempFiles);
            }
        }
    }
}
