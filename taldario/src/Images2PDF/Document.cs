/*
 * Builds a PDF in two phases. First, pages and images are registered with AddPDFObject, which
 * hands out object numbers, and AddImageToPage places images on pages by those numbers. Save then
 * writes the objects one after another, recording each object's byte offset for the xref table and
 * raising a progress event for every step. Page content is generated from the placements, and
 * image files are read and encoded only during Save. Setting stopSaving from another thread ends
 * the save between pages or images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;
using taldario.Tools;

namespace taldario.Images2PDF
{
    /// <summary>
    /// Writes a PDF of pages with images: a catalog with the page layout and mode, the pages with
    /// their backgrounds, placed images and cut lines, the image objects, an info dictionary, the
    /// xref table and the trailer. Sizes and positions are given in millimetres from the top left.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Texts of the info dictionary, object 3. Any character above 126 makes PdfString write
        /// the text as a hex string, otherwise as a literal string.
        /// </summary>
        public string Title = "";
        public string Author = "";
        public string Subject = "";
        public string Keywords = "";
        public string Creator = "";
        /// <summary>
        /// Written as a name from the enum's text, so SinglePage becomes /SinglePage in the
        /// catalog.
        /// </summary>
        public PageLayout pageLayout = PageLayout.SinglePage;
        public PageMode pageMode = PageMode.UseNone;
        /// <summary>
        /// Flate-encodes the content streams, and the JPEG data on top of its own encoding.
        /// </summary>
        public bool useAdditionalFlateEncoding;
        /// <summary>
        /// Set from another thread to stop a running Save, which then deletes the file and returns 0.
        /// </summary>
        public volatile bool stopSaving;
        /// <summary>
        /// False while Save runs or after it was stopped; true only once the whole file is written.
        /// </summary>
        public bool isSaved;

        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

        /// <summary>
        /// Receives the step number, the step count and a text; a stopped save sends step -1 of 0.
        /// </summary>
        public event ProgressEventHandler progressEventHandler;

        /// <summary>
        /// The texts sent with the progress events of Save, one for each step. Write is a format
        /// that takes the name of the object written.
        /// </summary>
        public static class Messages
        {
            public static string Initialization = "Initialization";
            public static string WriteHeader = "Write header";
            public static string Write = "Write {0}";
            public static string CatalogObject = "catalog object";
            public static string PagesObject = "pages object";
            public static string PageObject = "page object";
            public static string PageContentLink = "page content link";
            public static string PageImageLink = "page image link";
            public static string ContentStreamObject = "content stream object";
            public static string ImageObject = "image object";
            public static string InfoObject = "info object";
            public static string DictionaryObject = "dictionary object";
            public static string FileObject = "file object";
            public static string WriteXrefTable = "Write xref table";
            public static string XrefTable = "xref table";
            public static string WriteTrailer = "Write trailer";
            public static string Trailer = "trailer";
            public static string WriteStartXref = "Write startxref";
            public static string StartXref = "startxref";
            public static string WriteEOF = "Write end of file";
            public static string EOF = "end of file";
            public static string Ready = "Ready";
            public static string Cancelled = "Cancelled";
        }

        /// <summary>
        /// A page of the given size in millimetres, filled with the background colour.
        /// </summary>
        public class Page
        {
            internal readonly double width;
            internal readonly double height;
            internal readonly Color backgroundColor;
            /// <summary>
            /// Set by AddPDFObject; the number after it belongs to the page's content stream.
            /// </summary>
            internal int objectNumber;
            internal readonly List<Placement> placements = new List<Placement>();

            public Page(double width, double height, Color backgroundColor)
            {
                this.width = width;
                this.height = height;
                this.backgroundColor = backgroundColor;
            }
        }

        /// <summary>
        /// An image object: the frame of the file, a JPEG either taken as it is or (recompression
        /// on) encoded anew at the quality given; other images are Flate-encoded. The rotation is
        /// applied where the image is placed (AddImageToPage), so one object serves every page.
        /// </summary>
        public class Image
        {
            internal readonly string fileName;
            internal readonly int frameIndex;
            /// <summary>
            /// Affects only JPEG files; jpegQuality is used only when such a file is re-encoded.
            /// </summary>
            internal readonly bool jpegReCompression;
            internal readonly int jpegQuality;
            internal readonly int rotation;
            internal int objectNumber;
            /// <summary>
            /// Taken from the first page the image is placed on; while null, transparency is filled
            /// with white.
            /// </summary>
            internal Color? backgroundColor;

            public Image(string fileName, int frameIndex, bool jpegReCompression, int jpegQuality, int rotation)
            {
                this.fileName = fileName;
                this.frameIndex = frameIndex;
                this.jpegReCompression = jpegReCompression;
                this.jpegQuality = jpegQuality;
                this.rotation = rotation;
            }
        }

        /// <summary>
        /// One use of an image on a page, with its box, cut lines and rotation; one image can have
        /// many placements.
        /// </summary>
        internal class Placement
        {
            internal Image image;
            internal double left, top, width, height;
            internal CutLines cutLines;
            internal int rotation;
        }

        // Objects 1 to 3 are the catalog, the page tree and the info dictionary.
        private int nextObjectNumber = 4;
        private readonly List<Page> pages = new List<Page>();
        private readonly List<Image> images = new List<Image>();

        /// <summary>
        /// Returns the page's object number; the number after it is its content stream.
        /// </summary>
        public int AddPDFObject(Page page)
        {
            // A page takes two numbers: the first page gets 4 and its content stream 5, so an
            // image added next gets 6.
            page.objectNumber = nextObjectNumber;
            nextObjectNumber += 2;
            pages.Add(page);
            return page.objectNumber;
        }

        public int AddPDFObject(Image image)
        {
            image.objectNumber = nextObjectNumber++;
            images.Add(image);
            return image.objectNumber;
        }

        /// <summary>
        /// Places the image in the box (millimetres from the page's top left corner), turned
        /// clockwise by rotation degrees to fill it, with cut lines at its corners.
        /// </summary>
        public void AddImageToPage(int image, int page, double left, double top, double width, double height, CutLines cutLines, int rotation)
        {
            // Lookups go by object number in the separate lists, so a page number passed as image
            // is not found.
            Image pdfImage = images.Find(i => i.objectNumber == image);
            Page pdfPage = pages.Find(p => p.objectNumber == page);
            if (pdfImage == null || pdfPage == null)
                throw new ArgumentException("No such image or page object.");
            // Transparent parts take the background of the first page the image stands on.
            if (pdfImage.backgroundColor == null)
                pdfImage.backgroundColor = pdfPage.backgroundColor;
            pdfPage.placements.Add(new Placement { image = pdfImage, left = left, top = top, width = width, height = height, cutLines = cutLines, rotation = rotation });
        }

        /// <summary>
        /// Writes the PDF and returns the file's size, or 0 when stopSaving stopped it.
        /// </summary>
        public long Save(string fileName)
        {
            isSaved = false;
            // Nine status sends lie outside the loops, each page sends two and each image one, so
            // the last write step equals maxSteps; one page and one image give steps 0 to 11.
            int maxSteps = 8 + pages.Count * 2 + images.Count, step = 0;
            SendStatus(step++, maxSteps, Messages.Initialization);
            // Byte offset of each object by number, filled as the objects are written, for the
            // xref table.
            var offsets = new SortedDictionary<int, long>();
            // FileMode.Create overwrites an existing file.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                // Code page 1252 turns each character into exactly one byte, so the stream
                // position stays the true byte offset.
                Action<string> write = text => { byte[] bytes = Encoding.GetEncoding(1252).GetBytes(text); stream.Write(bytes, 0, bytes.Length); };
                // The offset is taken before the object header is written, because the xref entry
                // must point at "n 0 obj".
                Action<int, string> writeObject = (number, body) => { offsets[number] = stream.Position; write(number + " 0 obj\n" + body + "\nendobj\n"); };

                SendStatus(step++, maxSteps, Messages.WriteHeader);
                // The second line is a comment of four characters above 127, which PDF uses to
                // mark the file as binary.
                write("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");

                SendStatus(step++, maxSteps, string.Format(Messages.Write, Messages.CatalogObject));
                // Catalog and page tree take the fixed numbers 1 and 2. The info dictionary's 3 is
                // written after the images, which works because offsets are kept by number.
                writeObject(1, "<< /Type /Catalog /Pages 2 0 R /PageLayout /" + pageLayout + " /PageMode /" + pageMode + " >>");

                SendStatus(step++, maxSteps, string.Format(Messages.Write, Messages.PagesObject));
                var kids = new StringBuilder();
                // Pages appear in the order they were registered.
                foreach (Page page in pages)
                    kids.Append(page.objectNumber).Append(" 0 R ");
                writeObject(2, "<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");

                foreach (Page page in pages)
                {
                    // Checked before each page and each image; a stop writes nothing further and
                    // deletes the file.
                    if (stopSaving)
                        return Cancel(stream, fileName);
                    SendStatus(step++, maxSteps, string.Format(Messages.Write, Messages.PageObject) + " (" + Messages.PageContentLink + ", " + Messages.PageImageLink + ")");
                    var xObjects = new StringBuilder();
                    // An image placed several times on the page is listed once. Object 6 becomes
                    // resource /Im6, the name PageContent draws with Do.
                    foreach (Image image in new HashSet<Image>(page.placements.ConvertAll(p => p.image)))
                        xObjects.Append("/Im").Append(image.objectNumber).Append(' ').Append(image.objectNumber).Append(" 0 R ");
                    // MediaBox and everything drawn are given in points, converted from
                    // millimetres.
                    writeObject(page.objectNumber, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(page.width) + " " + Number(page.height) + "]"
                        + " /Resources << /ProcSet [/PDF /ImageC /ImageB] /XObject << " + xObjects + ">> >> /Contents " + (page.objectNumber + 1) + " 0 R >>");

                    SendStatus(step++, maxSteps, string.Format(Messages.Write, Messages.ContentStreamObject));
                    // The content stream takes the number after the page's, as AddPDFObject
                    // reserved.
                    WriteStream(stream, offsets, write, page.objectNumber + 1, "", Encoding.ASCII.GetBytes(PageContent(page)), useAdditionalFlateEncoding);
                }

                foreach (Image image in images)
                {
                    if (stopSaving)
                        return Cancel(stream, fileName);
                    SendStatus(step++, maxSteps, string.Format(Messages.Write, Messages.ImageObject) + " \"" + Path.GetFileName(image.fileName) + "\"");
                    byte[] data = EncodeImage(image, out string dictionary, out bool isJpeg);
                    // Non-JPEG samples are always Flate-encoded. JPEG data is Flate-encoded only
                    // with useAdditionalFlateEncoding, which gives the filter array [/FlateDecode
                    // /DCTDecode].
                    WriteStream(stream, offsets, write, image.objectNumber, dictionary, data, !isJpeg || useAdditionalFlateEncoding, isJpeg ? "/DCTDecode" : null);
                }

                SendStatus(step++, maxSteps, string.Format(Messages.Write, Messages.InfoObject));
                writeObject(3, "<< /Title " + PdfString(Title) + " /Author " + PdfString(Author) + " /Subject " + PdfString(Subject)
                    + " /Keywords " + PdfString(Keywords) + " /Creator " + PdfString(Creator) + " /Producer " + PdfString("taldario Images2PDF")
                    + " /CreationDate (D:" + DateTime.Now.ToString("yyyyMMddHHmmss") + ") >>");

                SendStatus(step++, maxSteps, Messages.WriteXrefTable);
                long xref = stream.Position;
                // One 20-byte entry for each number from 0 to nextObjectNumber - 1; a number with
                // no written object becomes a free entry.
                var table = new StringBuilder("xref\n0 " + nextObjectNumber + "\n0000000000 65535 f \n");
                for (int number = 1; number < nextObjectNumber; number++)
                    table.Append(offsets.TryGetValue(number, out long offset) ? offset.ToString("0000000000") + " 00000 n \n" : "0000000000 65535 f \n");
                write(table.ToString());

                SendStatus(step++, maxSteps, Messages.WriteTrailer);
                // /Size must be one more than the highest object number, which nextObjectNumber
                // already is.
                write("trailer\n<< /Size " + nextObjectNumber + " /Root 1 0 R /Info 3 0 R >>\n");
                SendStatus(step++, maxSteps, Messages.WriteStartXref);
                // startxref points at the byte offset of the xref keyword recorded above.
                write("startxref\n" + xref + "\n");
                SendStatus(step++, maxSteps, Messages.WriteEOF);
                write("%%EOF\n");
            }
            isSaved = true;
            SendStatus(maxSteps, maxSteps, Messages.Ready);
            // The size is read after the using block, once the stream is closed and flushed.
            return new FileInfo(fileName).Length;
        }

        private long Cancel(FileStream stream, string fileName)
        {
            // The file is closed first, since it is still open for writing and could not be
            // deleted otherwise.
            stream.Close();
            File.Delete(fileName);
            SendStatus(-1, 0, Messages.Cancelled);
            return 0L;
        }

        private void SendStatus(int currentStep, int maxSteps, string description)
        {
            progressEventHandler?.Invoke(this, new ProgressEventArgs(currentStep, maxSteps, description));
        }

        private static string Number(double millimeters)
        {
            return Tools.Tools.FormatNumber(Tools.Tools.MillimetersToPoints(millimeters), 3);
        }

        private static string PdfString(string value)
        {
            // "Café" contains 233 and is written as a hex string; "Report (1)" is written as a
            // literal string through ReplaceLiteralChars.
            value = value ?? "";
            foreach (char c in value)
                if (c > 126)
                    return "<" + Tools.Tools.ConvertToBigEndianUnicodeString(value) + ">";
            return "(" + Tools.Tools.ReplaceLiteralChars(value) + ")";
        }

        private static string Color(Color color, string operatorName)
        {
            // Three components followed by the operator; for example, "rg" sets the fill colour.
            return Tools.Tools.FormatNumber(Tools.Tools.AdjustColorValue(color.R), 3) + " " + Tools.Tools.FormatNumber(Tools.Tools.AdjustColorValue(color.G), 3) + " "
                + Tools.Tools.FormatNumber(Tools.Tools.AdjustColorValue(color.B), 3) + " " + operatorName + "\n";
        }

        /// <summary>
        /// The background, then each image through a matrix that maps the image's unit square on
        /// its box, turned clockwise; then the cut lines.
        /// </summary>
        private static string PageContent(Page page)
        {
            var content = new StringBuilder();
            content.Append(Color(page.backgroundColor, "rg")).Append("0 0 " + Number(page.width) + " " + Number(page.height) + " re f\n");
            foreach (Placement p in page.placements)
            {
                // PDF measures from the bottom left: with page height 297, top 10 and height 50,
                // the box starts at y = 237.
                double x = p.left, y = page.height - p.top - p.height, w = p.width, h = p.height;
                double[] m;
                switch (p.rotation)
                {
                    // The six numbers are a PDF matrix a b c d e f mapping the image's unit
                    // square. For 90, a point (u, v) goes to (x + w·v, y + h − h·u), so the
                    // image's bottom edge runs down the box's left side, turned clockwise, and w
                    // holds the turned image's height. Any rotation other than 90, 180 or 270 is
                    // drawn unturned.
                    case 90: m = new[] { 0, -h, w, 0, x, y + h }; break;
                    case 180: m = new[] { -w, 0, 0, -h, x + w, y + h }; break;
                    case 270: m = new[] { 0, h, -w, 0, x + w, y }; break;
                    default: m = new[] { w, 0, 0, h, x, y }; break;
                }
                content.Append("q ");
                for (int i = 0; i < 6; i++)
                    content.Append(i < 4 ? Tools.Tools.FormatNumber(Tools.Tools.MillimetersToPoints(m[i]), 3) : Number(m[i])).Append(' ');
                // q and Q keep the cm transformation from carrying over to the next image.
                content.Append("cm /Im").Append(p.image.objectNumber).Append(" Do Q\n");
                if (p.cutLines != CutLines.No)
                    content.Append(CutLineContent(page, x, y, w, h, p.cutLines));
            }
            return content.ToString();
        }

        /// <summary>
        /// Short cut lines are 5 mm marks, 2 mm off each corner; long ones run along the image's
        /// edges across the whole page.
        /// </summary>
        private static string CutLineContent(Page page, double x, double y, double w, double h, CutLines cutLines)
        {
            var lines = new List<double[]>();
            // Long lines: two horizontal lines at the box's bottom and top across the page width,
            // and two vertical lines at its sides across the page height.
            if (cutLines == CutLines.Long)
            {
                foreach (double lineY in new[] { y, y + h })
                    lines.Add(new[] { 0, lineY, page.width, lineY });
                foreach (double lineX in new[] { x, x + w })
                    lines.Add(new[] { lineX, 0, lineX, page.height });
            }
            else
            {
                double gap = 2, length = 5;
                foreach (double cornerX in new[] { x, x + w })
                    foreach (double cornerY in new[] { y, y + h })
                    {
                        // dx and dy point away from the box: at the bottom-left corner (x, y), the
                        // marks run from x−2 to x−7 and from y−2 to y−7.
                        double dx = cornerX == x ? -1 : 1, dy = cornerY == y ? -1 : 1;
                        lines.Add(new[] { cornerX + dx * gap, cornerY, cornerX + dx * (gap + length), cornerY });
                        lines.Add(new[] { cornerX, cornerY + dy * gap, cornerX, cornerY + dy * (gap + length) });
                    }
            }
            // Black stroke (0 G) 0.5 points wide, inside q/Q so colour and width are restored
            // afterwards.
            var content = new StringBuilder("q 0 G 0.5 w\n");
            foreach (double[] l in lines)
                content.Append(Number(l[0]) + " " + Number(l[1]) + " m " + Number(l[2]) + " " + Number(l[3]) + " l S\n");
            return content.Append("Q\n").ToString();
        }

        private void WriteStream(FileStream stream, SortedDictionary<int, long> offsets, Action<string> write, int number, string dictionary, byte[] data, bool flate, string filter = null)
        {
            // Flate alone gives /FlateDecode, JPEG alone /DCTDecode, both [/FlateDecode
            // /DCTDecode] in decoding order, and neither gives no /Filter entry.
            string filters = filter == null ? (flate ? "/FlateDecode" : "") : (flate ? "[/FlateDecode " + filter + "]" : filter);
            // Compression happens before the dictionary is written, so /Length is the size of the
            // bytes actually written.
            if (flate)
                data = ZlibCompress(data);
            offsets[number] = stream.Position;
            write(number + " 0 obj\n<< " + dictionary + (filters.Length > 0 ? " /Filter " + filters : "") + " /Length " + data.Length + " >>\nstream\n");
            stream.Write(data, 0, data.Length);
            write("\nendstream\nendobj\n");
        }

        /// <summary>
        /// The image's data and dictionary: a JPEG file as it is (recompression off), a JPEG encoded
        /// anew, or RGB samples; transparent parts are filled with the page's background first.
        /// </summary>
        private static byte[] EncodeImage(Image image, out string dictionary, out bool isJpeg)
        {
            byte[] file = File.ReadAllBytes(image.fileName);
            // A JPEG is recognised by its first two bytes FF D8, the start-of-image marker, not by
            // the file extension.
            isJpeg = file.Length > 2 && file[0] == 0xFF && file[1] == 0xD8;
            // The file is decoded in every case, for its size, frames and colour format.
            using (var bitmap = System.Drawing.Image.FromStream(new MemoryStream(file)))
            {
                // frameIndex picks a frame of a multi-frame file; 0 keeps the first frame.
                var frames = new FrameDimension(bitmap.FrameDimensionsList[0]);
                if (image.frameIndex > 0)
                    bitmap.SelectActiveFrame(frames, image.frameIndex);
                int width = bitmap.Width, height = bitmap.Height;
                string size = "/Type /XObject /Subtype /Image /Width " + width + " /Height " + height + " /BitsPerComponent 8";
                // Passthrough: the original JPEG bytes go into the PDF unchanged, with a colour
                // space matching the file's colour format.
                if (isJpeg && !image.jpegReCompression)
                {
                    Tools.Tools.ImageColorFormat format = Tools.Tools.GetImageColorFormat(bitmap);
                    dictionary = size + " /ColorSpace " + (format == Tools.Tools.ImageColorFormat.Cmyk ? "/DeviceCMYK" : format == Tools.Tools.ImageColorFormat.Grayscale ? "/DeviceGray" : "/DeviceRGB");
                    return file;
                }
                // An image with transparency is first flattened onto the background colour, which
                // is white for an image never placed.
                System.Drawing.Image source = Tools.Tools.ImageHasTransparencyPlane(bitmap)
                    ? Tools.Tools.AddBackGroundPlane(bitmap, image.backgroundColor ?? System.Drawing.Color.White)
                    : bitmap;
                // Redrawing into 24-bit RGB gives the remaining cases one pixel format, so their
                // dictionary is always /DeviceRGB.
                using (var rgb = new Bitmap(width, height, PixelFormat.Format24bppRgb))
                {
                    using (Graphics graphics = Graphics.FromImage(rgb))
                        graphics.DrawImage(source, 0, 0, width, height);
                    if (source != bitmap)
                        source.Dispose();
                    dictionary = size + " /ColorSpace /DeviceRGB";
                    if (isJpeg)
                    {
                        var parameters = new EncoderParameters(1);
                        // Quality is passed as a long, the type the JPEG encoder's Quality
                        // parameter takes.
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)image.jpegQuality);
                        var jpeg = new MemoryStream();
                        rgb.Save(jpeg, Tools.Tools.GetEncoderInfo("image/jpeg"), parameters);
                        return jpeg.ToArray();
                    }
                    // Raw samples: false tells Save to Flate-encode them without /DCTDecode.
                    isJpeg = false;
                    BitmapData bits = rgb.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    var samples = new byte[width * height * 3];
                    // GDI+ rows are padded to a multiple of four bytes and the stride can be
                    // negative, hence the absolute value; width 3 gives 9 bytes of pixels in a
                    // 12-byte row.
                    var row = new byte[Math.Abs(bits.Stride)];
                    for (int y = 0; y < height; y++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
                        for (int x = 0; x < width; x++)
                        {
                            // GDI+ stores 24-bit pixels as blue, green, red, so the bytes are
                            // swapped into PDF's red, green, blue order.
                            samples[(y * width + x) * 3] = row[x * 3 + 2];
                            samples[(y * width + x) * 3 + 1] = row[x * 3 + 1];
                            samples[(y * width + x) * 3 + 2] = row[x * 3];
                        }
                    }
                    rgb.UnlockBits(bits);
                    return samples;
                }
            }
        }

        /// <summary>
        /// FlateDecode wants the zlib format: a two byte header, the deflate data and an Adler-32 sum.
        /// </summary>
        private static byte[] ZlibCompress(byte[] data)
        {
            var output = new MemoryStream();
            // 0x78 0x9C is the usual zlib header for deflate with a 32 KB window and default
            // compression.
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            // leaveOpen keeps output usable; disposing the DeflateStream flushes its last block
            // before the checksum is appended.
            using (var deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
                deflate.Write(data, 0, data.Length);
            // Adler-32 over the uncompressed data, modulo 65521: the single byte 1 gives a = 2 and
            // b = 2, so the sum is 0x00020002.
            uint a = 1, b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            uint adler = (b << 16) | a;
            // The checksum is stored most significant byte first.
            output.WriteByte((byte)(adler >> 24));
            output.WriteByte((byte)(adler >> 16));
            output.WriteByte((byte)(adler >> 8));
            output.WriteByte((byte)adler);
            return output.ToArray();
        }
    }
}
