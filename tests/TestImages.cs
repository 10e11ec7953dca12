/*
 * Writes small test images to a folder and reads back the PDFs made from them. Png and Jpeg fill a
 * 40 x 30 bitmap with one colour and save it with the platform encoder; Jpeg then patches the JFIF
 * density fields in place. Tiff writes every byte of a little-endian multi-page TIFF itself. Open,
 * PageImages, PageContent and Inflate expose an output PDF's XObjects, first content stream and
 * compressed data.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Tests
{
    /// <summary>
    /// Images for the Images2PDF tests, and a look into the PDFs written from them.
    /// </summary>
    internal static class TestImages
    {
        public static string Png(string folder, string name, Color color, bool transparentCorner = false)
        {
            string file = Path.Combine(folder, name);
            using (var bitmap = new Bitmap(40, 30, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                // Only pixel (0,0) becomes transparent, so the alpha channel is used while every
                // other pixel keeps the colour.
                if (transparentCorner)
                    bitmap.SetPixel(0, 0, Color.Transparent);
                bitmap.SetResolution(96, 96);
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        /// <summary>
        /// A JPEG whose JFIF header says 100 dpi, or with storesResolution false none, as the
        /// encoder here writes it.
        /// </summary>
        public static string Jpeg(string folder, Color color, bool storesResolution = true)
        {
            string file = Path.Combine(folder, "photo.jpg");
            using (var bitmap = new Bitmap(40, 30))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            if (!storesResolution)
                return file;
            byte[] bytes = File.ReadAllBytes(file);
            // ASCII decoding gives one char per byte, so the string index of "JFIF" is also its
            // byte offset in the file.
            int jfif = System.Text.Encoding.ASCII.GetString(bytes).IndexOf("JFIF");
            // After the 5-byte "JFIF\0" identifier and the 2-byte version, offset 7 is the unit (1
            // = dots per inch), and 8-9 and 10-11 are the big-endian X and Y densities. Only the
            // low bytes are set to 100, so the file reads 100 dpi when the encoder left the high
            // bytes at zero.
            bytes[jfif + 7] = 1;
            bytes[jfif + 9] = bytes[jfif + 11] = 100;
            File.WriteAllBytes(file, bytes);
            return file;
        }

        /// <summary>
        /// An uncompressed RGB TIFF of 40 x 30 pixels at 100 dpi, one page of each colour.
        /// </summary>
        public static string Tiff(string folder, params Color[] pages)
        {
            string file = Path.Combine(folder, "pages.tif");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
                // The header's first-IFD offset is written as 0 and its position remembered. Each
                // page patches the last such pointer with its own IFD position, so with no pages
                // the header keeps 0 and the file has no IFD.
                long nextPointer = w.BaseStream.Position;
                w.Write(0u);
                foreach (Color color in pages)
                {
                    uint data = (uint)w.BaseStream.Position;
                    for (int i = 0; i < 40 * 30; i++)
                        w.Write(new[] { color.R, color.G, color.B });
                    uint resolution = (uint)w.BaseStream.Position;
                    w.Write(100u); w.Write(1u);
                    uint bits = (uint)w.BaseStream.Position;
                    w.Write((ushort)8); w.Write((ushort)8); w.Write((ushort)8);
                    uint ifd = (uint)w.BaseStream.Position;
                    w.BaseStream.Position = nextPointer;
                    w.Write(ifd);
                    w.BaseStream.Position = ifd;
                    // Rows are tag, field type (3 short, 4 long, 5 rational), count, and value or
                    // offset, in ascending tag order as TIFF requires. They describe 40 by 30
                    // pixels, three 8-bit samples, no compression, RGB, and one strip of 30 rows
                    // and 3600 bytes. Resolution is 100/1 per inch.
                    var entries = new uint[,] { { 256, 4, 1, 40 }, { 257, 4, 1, 30 }, { 258, 3, 3, bits }, { 259, 3, 1, 1 }, { 262, 3, 1, 2 }, { 273, 4, 1, data },
                        { 277, 3, 1, 3 }, { 278, 4, 1, 30 }, { 279, 4, 1, 40 * 30 * 3 }, { 282, 5, 1, resolution }, { 283, 5, 1, resolution }, { 296, 3, 1, 2 } };
                    w.Write((ushort)entries.GetLength(0));
                    for (int i = 0; i < entries.GetLength(0); i++)
                    {
                        // Each entry takes 12 bytes; a short value written as a little-endian uint
                        // sits in the first two bytes of the value field, where TIFF reads it.
                        w.Write((ushort)entries[i, 0]); w.Write((ushort)entries[i, 1]); w.Write(entries[i, 2]); w.Write(entries[i, 3]);
                    }
                    nextPointer = w.BaseStream.Position;
                    w.Write(0u);
                }
            }
            return file;
        }

        public static PdfDocument Open(string pdfFile)
        {
            return PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import);
        }

        /// <summary>
        /// The page's image XObjects (one dictionary each).
        /// </summary>
        public static PdfDictionary[] PageImages(PdfPage page)
        {
            // Every entry under /XObject is returned, whatever its /Subtype.
            var xObjects = page.Elements.GetDictionary("/Resources").Elements.GetDictionary("/XObject");
            var images = new System.Collections.Generic.List<PdfDictionary>();
            foreach (string key in xObjects.Elements.Keys)
                images.Add(xObjects.Elements.GetDictionary(key));
            return images.ToArray();
        }

        public static string PageContent(PdfPage page)
        {
            return System.Text.Encoding.ASCII.GetString(page.Contents.Elements.GetDictionary(0).Stream.UnfilteredValue);
        }

        /// <summary>
        /// Decodes a zlib (FlateDecode) stream.
        /// </summary>
        public static byte[] Inflate(byte[] zlib)
        {
            return new PdfSharp.Pdf.Filters.FlateDecode().Decode(zlib);
        }
    }
}
