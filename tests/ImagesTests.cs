/*
 * Tests the image-to-PDF code end to end. Convert turns a list of Image entries into a PDF, and
 * Document builds pages and image objects by hand. Import and Images2PDFList round-trip image
 * lists, and Images2PDFSettings round-trips settings. Tests that write a PDF reopen it with
 * PDFsharp through the TestImages helpers to check page sizes, content-stream operators and
 * embedded image bytes. Progress and cancellation are observed by subscribing to the event
 * handlers and setting the stop flags from inside them, so a flag takes effect while the
 * conversion or save is still running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using taldario.DataStorage.Storage;
using taldario.Images2PDF;
using taldario.Tools;
using Xunit;
using Image = taldario.Images2PDF.Image;

namespace Tests
{
    public class ImagesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder and the
        /// fixed name out.pdf cannot clash between tests.
        /// </summary>
        private readonly string folder = TestFiles.NewFolder();

        private string Pdf => Path.Combine(folder, "out.pdf");

        /// <summary>
        /// Converts millimetres to PDF points (1/72 inch): 210 mm becomes 210 × 72 / 25.4 ≈ 595.28
        /// pt, the A4 width checked below.
        /// </summary>
        private static double Points(double millimeters) => millimeters * 72 / 25.4;

        [Fact]
        public void ConvertTurnsImagesIntoAPdf()
        {
            // The TIFF gets two colours and is listed twice below with frameIndex 0 and 1 out of
            // framesCount 2, so its two frames become separate pages.
            string png = TestImages.Png(folder, "photo.png", Color.Red), jpeg = TestImages.Jpeg(folder, Color.Blue), tiff = TestImages.Tiff(folder, Color.Lime, Color.Yellow);
            // Each entry uses different options: a plain PNG, a JPEG on A4 with borders and short
            // cut lines, and the two TIFF frames, the second turned by 90.
            var images = new List<Image>
            {
                new Image { fileName = png },
                new Image { fileName = jpeg, paperSize = PaperSize.A4, useBorders = true, cutLines = CutLines.Short },
                new Image { fileName = tiff, frameIndex = 0, framesCount = 2 },
                new Image { fileName = tiff, frameIndex = 1, framesCount = 2, rotation = 90 },
            };
            var convert = new taldario.Images2PDF.Convert();
            var events = new List<ProgressEventArgs>();
            // Every progress event is collected so that step numbers and descriptions can be
            // checked after the call returns.
            convert.convertEventHandler += (sender, e) => events.Add(e);

            // A return value of 0 means success; the cancellation test below expects -1.
            Assert.Equal(0, convert.ConvertImages2PDF(images, new PDFSettings { title = "Four pages", pageLayout = PageLayout.TwoPageLeft }, Pdf));

            // exportFileSize must equal the size of the file actually written.
            Assert.Equal(new FileInfo(Pdf).Length, convert.exportFileSize);
            // The event for the fourth image reports step 4 of 4 and names the TIFF file with its
            // frame number in parentheses.
            Assert.Contains(events, e => e.CurrentStep == 4 && e.MaxSteps == 4 && e.Description.Contains("pages.tif\" (2)"));
            // The final event describes a separate finishing phase, not an image step.
            Assert.Equal("Step 2 of 2: Finish", events.Last().Description);
            PdfDocument pdf = TestImages.Open(Pdf);
            Assert.Equal(4, pdf.PageCount);
            Assert.Equal("Four pages", pdf.Info.Title);
            Assert.Equal("/TwoPageLeft", pdf.Internals.Catalog.Elements.GetName("/PageLayout"));
            // With no paper size set, the expected width is the image's own: 40 pixels at 96 dpi
            // is 40 / 96 × 25.4 ≈ 10.58 mm, which Points turns into 30 pt.
            Assert.Equal(Points(40 / 96.0 * 25.4), pdf.Pages[0].Width.Point, 2);
            // PaperSize.A4 makes the page 210 × 297 mm whatever the image size.
            Assert.Equal(Points(210), pdf.Pages[1].Width.Point, 2);
            Assert.Equal(Points(297), pdf.Pages[1].Height.Point, 2);
            // The JPEG file's bytes must be embedded unchanged once the stream is passed through
            // TestImages.Inflate.
            Assert.Equal(File.ReadAllBytes(jpeg), TestImages.Inflate(TestImages.PageImages(pdf.Pages[1])[0].Stream.Value));
            // The turned fourth page is expected to be 30 / 100 × 25.4 = 7.62 mm wide, about 21.6
            // pt, which is 30 pixels at 100 dpi.
            Assert.Equal(Points(30 / 100.0 * 25.4), pdf.Pages[3].Width.Point, 2);
            // The first RGB sample of the fourth page's image must be yellow, the second colour
            // given to the TIFF, which shows that frameIndex 1 picked the second frame.
            byte[] secondFrame = TestImages.Inflate(TestImages.PageImages(pdf.Pages[3])[0].Stream.Value);
            Assert.Equal(new byte[] { 255, 255, 0 }, secondFrame.Take(3).ToArray());

            // Converting again to the same path overwrites the earlier file, so only the one-image
            // list's page is left.
            Assert.Equal(0, convert.ConvertImages2PDF(images.GetRange(0, 1), new PDFSettings(), Pdf));
            Assert.Equal(1, TestImages.Open(Pdf).PageCount);
        }

        [Fact]
        public void ConvertStopsWhenCancelled()
        {
            var images = new List<Image> { new Image { fileName = TestImages.Png(folder, "a.png", Color.Red) }, new Image { fileName = TestImages.Png(folder, "b.png", Color.Blue) } };
            var convert = new taldario.Images2PDF.Convert();
            var events = new List<string>();
            // The handler raises stopConverting as soon as step 1 is reported, before the second
            // image is done.
            convert.convertEventHandler += (sender, e) => { events.Add(e.Description); convert.stopConverting = e.CurrentStep == 1; };
            // Cancelling returns -1, ends with a "Canceled" event and leaves no output file.
            Assert.Equal(-1, convert.ConvertImages2PDF(images, new PDFSettings(), Pdf));
            Assert.Equal("Canceled", events.Last());
            Assert.False(File.Exists(Pdf));
        }

        [Fact]
        public void ReducedImagesAreResizedAndNotTurnedTwice()
        {
            // A JPEG that stores no resolution is sized at 96 dpi; unreduced and unturned it gives
            // a 30 × 22.5 pt page, as the next test shows.
            var images = new List<Image> { new Image { fileName = TestImages.Jpeg(folder, Color.Red, storesResolution: false), rotation = 90 } };
            // The temp folder is listed first so the check below can show that reducing leaves no
            // new tmp*.tmp files behind.
            string[] tempFiles = Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp");
            Assert.Equal(0, new taldario.Images2PDF.Convert().ConvertImages2PDF(images, new PDFSettings { reduceImageSize = true, reduceImageSizePercentage = 50 }, Pdf));
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp").Except(tempFiles));
            PdfPage page = TestImages.Open(Pdf).Pages[0];
            // Turning by 90 swaps the sides, giving a page 22.5 pt wide and 30 pt high; halving
            // the pixels does not change the physical size.
            Assert.Equal(22.5, page.Width.Point, 2);
            Assert.Equal(30, page.Height.Point, 2);
            PdfDictionary image = TestImages.PageImages(page)[0];
            // 30 pt at 96 dpi is 40 pixels, so the image is 40 × 30; at 50 % it becomes 20 × 15,
            // and because it is stored already turned, its dictionary reports 15 wide and 20 high.
            Assert.Equal(15, image.Elements.GetInteger("/Width"));
            Assert.Equal(20, image.Elements.GetInteger("/Height"));
            // The third content line must be a plain scale matrix with zero shear terms: the
            // pixels are already turned, so the placement must not rotate them again.
            Assert.Matches(@"^q [\d.]+ 0 0 [\d.]+ 0 0 cm", TestImages.PageContent(page).Split('\n')[2]);
        }

        [Fact]
        public void ImagesThatStoreNoResolutionAreSizedAt96Dpi()
        {
            var images = new List<Image> { new Image { fileName = TestImages.Jpeg(folder, Color.Blue, storesResolution: false) } };
            Assert.Equal(0, new taldario.Images2PDF.Convert().ConvertImages2PDF(images, new PDFSettings(), Pdf));
            PdfPage page = TestImages.Open(Pdf).Pages[0];
            Assert.Equal(30, page.Width.Point, 2);
            Assert.Equal(22.5, page.Height.Point, 2);
            // The placement matrix scales the unit image square to 30 × 22.5 pt at the page
            // origin, so the image fills the whole page.
            Assert.StartsWith("q 30 0 0 22.500 0 0 cm /Im", TestImages.PageContent(page).Split('\n')[2]);
        }

        [Fact]
        public void DocumentPlacesTurnsAndSharesImages()
        {
            // Document is driven directly: each AddPDFObject call returns an id, and
            // AddImageToPage then links an image id to a page id.
            var document = new Document();
            int image = document.AddPDFObject(new Document.Image(TestImages.Png(folder, "a.png", Color.Blue, true), 0, false, 75, 0));
            // Page sizes are in millimetres, as the expected matrix below converts every size with
            // Points.
            int first = document.AddPDFObject(new Document.Page(100, 200, Color.Red));
            int second = document.AddPDFObject(new Document.Page(100, 200, Color.White));
            // The same image object is placed on two pages, turned by 90 with long cut lines on
            // the first and unturned with short cut lines on the second.
            document.AddImageToPage(image, first, 10, 20, 40, 30, CutLines.Long, 90);
            document.AddImageToPage(image, second, 0, 0, 40, 30, CutLines.Short, 0);
            // Save returns a positive value on success; the stopped-save test below expects 0.
            Assert.True(document.Save(Pdf) > 0);
            Assert.True(document.isSaved);

            PdfDocument pdf = TestImages.Open(Pdf);
            // Both pages must refer to one shared image object, not to two copies.
            Assert.Same(TestImages.PageImages(pdf.Pages[0])[0], TestImages.PageImages(pdf.Pages[1])[0]);
            byte[] samples = TestImages.Inflate(TestImages.PageImages(pdf.Pages[0])[0].Stream.Value);
            // The first six stored samples are checked, that is, the first two RGB pixels.
            Assert.Equal(new byte[] { 255, 0, 0, 0, 0, 255 }, samples.Take(6).ToArray());
            string[] content = TestImages.PageContent(pdf.Pages[0]).Split('\n');
            // For a turn of 90 the matrix is [0 -h w 0 x y+h]. The box is at x = 10 mm and 20 mm
            // below the top of the 200 mm page, and it is 30 mm high, so its bottom lies at 200 -
            // 20 - 30 = 150 mm. Adding h = 30 mm moves the origin to the top edge at 180 mm, about
            // 510.236 pt, so the turned image still fills the 40 × 30 mm box. The resource name is
            // built from the image id.
            Assert.Equal($"q 0 {-Points(30):0.000} {Points(40):0.000} 0 {Points(10):0.000} {Points(200 - 20 - 30) + Points(30):0.000} cm /Im{image} Do Q", content[2]);
            // Stroked line segments end with " l S": long cut lines draw 4 of them on the first
            // page, and short ones draw 8 on the second.
            Assert.Equal(4, content.Count(l => l.EndsWith(" l S")));
            Assert.Equal(8, TestImages.PageContent(pdf.Pages[1]).Split('\n').Count(l => l.EndsWith(" l S")));
        }

        [Fact]
        public void JpegsAreRecompressedOnlyWhenAsked()
        {
            string jpeg = TestImages.Jpeg(folder, Color.Green);
            // useAdditionalFlateEncoding wraps image streams in Flate on top of their own filter,
            // hence the Inflate before each comparison and the two-filter array below.
            var document = new Document { useAdditionalFlateEncoding = true };
            int page = document.AddPDFObject(new Document.Page(50, 50, Color.White));
            // The same JPEG is added twice, with the third argument false and then true; only the
            // second copy is expected to be re-encoded.
            int asIs = document.AddPDFObject(new Document.Image(jpeg, 0, false, 75, 0));
            int recompressed = document.AddPDFObject(new Document.Image(jpeg, 0, true, 10, 0));
            document.AddImageToPage(asIs, page, 0, 0, 50, 25, CutLines.No, 0);
            document.AddImageToPage(recompressed, page, 0, 25, 50, 25, CutLines.No, 0);
            document.Save(Pdf);

            // The order relies on objects being numbered in the order they were added, so the
            // as-is image comes first.
            PdfDictionary[] images = TestImages.PageImages(TestImages.Open(Pdf).Pages[0]).OrderBy(i => i.Reference.ObjectNumber).ToArray();
            Assert.Equal(File.ReadAllBytes(jpeg), TestImages.Inflate(images[0].Stream.Value));
            byte[] newJpeg = TestImages.Inflate(images[1].Stream.Value);
            Assert.NotEqual(File.ReadAllBytes(jpeg), newJpeg);
            // The re-encoded stream must still start with the JPEG start-of-image marker FF D8.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, newJpeg.Take(2).ToArray());
            // Flate is listed before DCT because Flate was applied last and must be undone first.
            Assert.Equal("[ /FlateDecode /DCTDecode ]", images[1].Elements["/Filter"].ToString());
        }

        [Fact]
        public void StoppedSaveLeavesNoFile()
        {
            var document = new Document();
            var events = new List<ProgressEventArgs>();
            // stopSaving is set from the handler when step 3 is reported, which stops the save
            // part-way.
            document.progressEventHandler += (sender, e) => { events.Add(e); document.stopSaving = e.CurrentStep == 3; };
            document.AddPDFObject(new Document.Page(10, 10, Color.White));
            // A stopped save returns 0, leaves isSaved false and writes no file, and its last
            // event has step -1 and the Cancelled message.
            Assert.Equal(0, document.Save(Pdf));
            Assert.False(document.isSaved);
            Assert.False(File.Exists(Pdf));
            Assert.Equal(-1, events.Last().CurrentStep);
            Assert.Equal(Document.Messages.Cancelled, events.Last().Description);
        }

        [Fact]
        public void ImageListsAreSavedLoadedAndChecked()
        {
            string list = Path.Combine(folder, "list.images2pdf");
            string png = TestImages.Png(folder, "a.png", Color.Red);
            // The second entry points at a file that is never created, to check how a missing file
            // is reported on load.
            var images = new List<Image> { new Image { fileName = png, paperSize = PaperSize.A5, rotation = 270, borders = new Borders(1.5f, 2, 3, 4), backgroundColor = Color.Navy },
                                           new Image { fileName = Path.Combine(folder, "gone.png") } };
            var import = new Import();
            var messages = new List<string>();
            import.importEventHandler += (sender, e) => messages.Add(e.Description);

            // The list is saved with the default header, and loading it as program version 1.0 is
            // refused with the generic message.
            new Images2PDFList().Save(list, images);
            Assert.Null(import.LoadImagesList(list, new Version(1, 0)));
            Assert.Equal("This Images2PDF list file is not supported!", messages.Last());

            // With a header version of 2.1 the message names that version; loading the same file
            // as program version 2.0 below succeeds.
            new Images2PDFList { images2PDFListHeader = new Images2PDFListHeader(new Version(2, 1)) }.Save(list, images);
            Assert.Null(import.LoadImagesList(list, new Version(1, 0)));
            Assert.Equal("This Images2PDF list file version 2.1 is not supported!", messages.Last());

            // The missing image is reported but kept, so both entries come back.
            List<Image> loaded = import.LoadImagesList(list, new Version(2, 0));
            Assert.Equal("1 file not found!", messages.Last());
            Assert.Equal(2, loaded.Count);
            Assert.Equal(PaperSize.A5, loaded[0].paperSize);
            Assert.Equal(270, loaded[0].rotation);
            Assert.Equal(1.5f, loaded[0].borders.left);
            Assert.Equal(Color.Navy.ToArgb(), loaded[0].backgroundColor.ToArgb());
            // width and fileSize were never set on the saved entries, yet they come back filled in
            // from the image file.
            Assert.Equal(40, loaded[0].width);
            Assert.Equal(new FileInfo(png).Length, loaded[0].fileSize);

            // Overwriting the list with text that is not XML makes loading return null with a
            // "Wrong file format" message.
            File.WriteAllText(list, "not xml");
            Assert.Null(import.LoadImagesList(list, new Version(2, 0)));
            Assert.Contains("Wrong file format", messages.Last());
        }

        [Fact]
        public void SettingsAreSavedLoadedAndCopied()
        {
            string file = Path.Combine(folder, "my.settings");
            // Settings built over a fresh XmlStorage start with the defaults checked next.
            var settings = new Images2PDFSettings(new XmlStorage());
            Images2PDFSettingsData data = settings.Images2PDFSettingsData;
            Assert.Equal(75, data.ExportSettings.PDFSettings.jpegQualityFactor);
            Assert.True(data.ExportSettings.PDFSettings.jpegLeaveAsOriginal);
            // The title mixes XML-special characters, a newline, a backslash and a trailing space,
            // and the author is only spaces, so the test shows that both survive saving unchanged.
            data.ExportSettings.PDFSettings.title = "A <title> & a\nsecond line \\ ";
            data.ExportSettings.PDFSettings.author = "  ";
            data.ExportSettings.PDFSettings.pageMode = PageMode.FullScreen;
            data.ImportSettings.ImageSettings.paperSize = PaperSize.Letter;
            data.ImportSettings.ImageSettings.borders.top = 12.5f;
            data.Miscellaneous.language = "Deutsch";
            Assert.True(settings.SaveData(file));

            Assert.True(new Import().LoadImages2PDFSettingsFromFile(file, out Images2PDFSettings loaded));
            // The copy constructor must give an independent copy: changing the copy's top border
            // leaves the loaded value at 12.5.
            Images2PDFSettingsData copy = new Images2PDFSettingsData(loaded.Images2PDFSettingsData);
            copy.ImportSettings.ImageSettings.borders.top = 1;
            Assert.Equal("A <title> & a\nsecond line \\ ", loaded.Images2PDFSettingsData.ExportSettings.PDFSettings.title);
            Assert.Equal("  ", loaded.Images2PDFSettingsData.ExportSettings.PDFSettings.author);
            // A subject that was never set loads as an empty string, not null.
            Assert.Equal("", loaded.Images2PDFSettingsData.ExportSettings.PDFSettings.subject);
            Assert.Equal(PageMode.FullScreen, loaded.Images2PDFSettingsData.ExportSettings.PDFSettings.pageMode);
            Assert.Equal(PaperSize.Letter, loaded.Images2PDFSettingsData.ImportSettings.ImageSettings.paperSize);
            Assert.Equal(12.5f, loaded.Images2PDFSettingsData.ImportSettings.ImageSettings.borders.top);
            Assert.Equal("Deutsch", copy.Miscellaneous.language);

            // A missing file makes loading return false, yet the out value still holds defaults
            // such as PageMode.UseNone.
            Assert.False(new Import().LoadImages2PDFSettingsFromFile(Path.Combine(folder, "missing.settings"), out Images2PDFSettings defaults));
            Assert.Equal(PageMode.UseNone, defaults.Images2PDFSettingsData.ExportSettings.PDFSettings.pageMode);
        }
    }
}
