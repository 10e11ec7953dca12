/*
 * Builds the inputs the tests read from disk or memory: a unique empty folder under the temp
 * directory, and minimal PDFs assembled as text with a hand-computed cross-reference table. Pdf
 * lays out four fixed objects and then one page and content pair per content string. PdfFile
 * writes that result to a new file, and TextPage makes content that names /F1, so Pdf adds the
 * font resource.
 */
using System;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Makes the input files of the tests: small PDFs written byte by byte, and temp folders.
    /// </summary>
    internal static class TestFiles
    {
        public static string NewFolder()
        {
            // The GUID in "N" form gives each call its own 32-character folder name, so tests do
            // not share files.
            string folder = Path.Combine(Path.GetTempPath(), "talvodor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A PDF with one page for each content stream, Helvetica as /F1 (not embedded) where a page
        /// uses it; with
        /// pdfA the header's binary comment and an XMP packet claiming PDF/A-1b are added.
        /// </summary>
        public static byte[] Pdf(bool pdfA, params string[] pageContents)
        {
            // Objects 1 to 4 keep fixed numbers: when no page uses /F1, or pdfA is false, an empty
            // dictionary fills the slot. This keeps the font at 3 and the metadata at 4, and pages
            // take 5 and 6, 7 and 8, and so on, matching the Kids built from 5 + 2 * i.
            var objects = new System.Collections.Generic.List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R" + (pdfA ? " /Metadata 4 0 R" : "") + " >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Array.ConvertAll(Range(pageContents.Length), i => (5 + 2 * i) + " 0 R")) + "] /Count " + pageContents.Length + " >>",
                Array.Exists(pageContents, c => c.Contains("/F1")) ? "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" : "<< >>",
            };
            string xmp = "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">"
                         + "<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\"><pdfaid:part>1</pdfaid:part><pdfaid:conformance>B</pdfaid:conformance></rdf:Description>"
                         + "</rdf:RDF></x:xmpmeta><?xpacket end=\"w\"?>";
            objects.Add(pdfA ? "<< /Type /Metadata /Subtype /XML /Length " + xmp.Length + " >>\nstream\n" + xmp + "\nendstream" : "<< >>");
            foreach (string content in pageContents)
            {
                string resources = content.Contains("/F1") ? "<< /Font << /F1 3 0 R >> >>" : "<< >>";
                // Before this Add, Count is the number of objects so far, so the page becomes
                // object Count + 1 and its content stream Count + 2; for the first page Count is
                // 4, giving page 5 and contents 6.
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources " + resources + " /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var pdf = new StringBuilder(pdfA ? "%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n" : "%PDF-1.4\n");
            var offsets = new int[objects.Count];
            for (int i = 0; i < objects.Count; i++)
            {
                // The offset is taken before the object is appended and counted with the same
                // encoding as the returned bytes, so each xref entry points at the byte where its
                // "n 0 obj" line starts.
                offsets[i] = Encoding.GetEncoding(28591).GetByteCount(pdf.ToString());
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Encoding.GetEncoding(28591).GetByteCount(pdf.ToString());
            // Object 0 is the free-list head with generation 65535; each entry is ten digits, a
            // space, five digits, a space, a letter and a space-newline, 20 bytes in all.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }

        public static string PdfFile(string folder, bool pdfA, params string[] pageContents)
        {
            string file = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, Pdf(pdfA, pageContents));
            return file;
        }

        /// <summary>
        /// A page showing each text with Tj on a line of its own.
        /// </summary>
        public static string TextPage(params string[] texts)
        {
            var content = new StringBuilder("BT /F1 12 Tf 72 750 Td ");
            foreach (string text in texts)
                content.Append('(').Append(text).Append(") Tj 0 -20 Td ");
            return content.Append("ET").ToString();
        }

        private static int[] Range(int count)
        {
            var range = new int[count];
            for (int i = 0; i < count; i++)
                range[i] = i;
            return range;
        }
    }
}
