// Stand-in for the document part of the PDF toolbox (TalvoDor.FourHeights.PdfToolbox.Pdf) that
// PdfParser calls: documents opened from and written to streams, their pages, and the copies of
// output intent, metadata and attached files, done through PDFsharp. Only the members PdfParser
// calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using TalvoDor.FourHeights.PdfToolbox.Pdf.Navigation;

namespace TalvoDor.FourHeights.PdfToolbox.Pdf
{
    public struct Size
    {
        public double Width;
        public double Height;
    }

    public class PageCopyOptions
    {
    }

    /// <summary>
    /// A document read from a stream (Open) or written to one when it is disposed (Create).
    /// </summary>
    public class Document : IDisposable
    {
        internal readonly PdfDocument Pdf;
        private readonly Stream _output;
        internal readonly Dictionary<PdfObject, PdfObject> Copied = new Dictionary<PdfObject, PdfObject>();

        private Document(PdfDocument pdf, Stream output)
        {
            Pdf = pdf;
            _output = output;
            Pages = new PageList(this);
            if (output != null)
                return;
            var catalog = pdf.Internals.Catalog;
            if (catalog.Elements.GetArray("/OutputIntents") is PdfArray intents && intents.Elements.Count > 0)
                OutputIntent = new IccBasedColorSpace(intents.Elements.GetDictionary(0));
            if (catalog.Elements.GetDictionary("/Metadata") is PdfDictionary metadata)
                Metadata = new Metadata(metadata);
            ViewerSettings = new ViewerSettings(catalog);
            if (catalog.Elements.GetArray("/AF") is PdfArray associated)
                for (int i = 0; i < associated.Elements.Count; i++)
                    AssociatedFiles.Add(new FileReference(null, associated.Elements.GetDictionary(i)));
            var names = catalog.Elements.GetDictionary("/Names")?.Elements.GetDictionary("/EmbeddedFiles")?.Elements.GetArray("/Names");
            for (int i = 0; names != null && i + 1 < names.Elements.Count; i += 2)
                PlainEmbeddedFiles.Add(new FileReference(names.Elements.GetString(i), names.Elements.GetDictionary(i + 1)));
        }

        public static Document Open(Stream stream)
        {
            return new Document(PdfReader.Open(stream, PdfDocumentOpenMode.Import), null);
        }

        public static Document Create(Stream stream)
        {
            return new Document(new PdfDocument(), stream);
        }

        public PageList Pages { get; }

        public IccBasedColorSpace OutputIntent { get; set; }

        public Metadata Metadata { get; set; }

        public ViewerSettings ViewerSettings { get; set; }

        public List<FileReference> AssociatedFiles { get; } = new List<FileReference>();

        public List<FileReference> PlainEmbeddedFiles { get; } = new List<FileReference>();

        /// <summary>
        /// A created document is written to its stream here, with what was set on it.
        /// </summary>
        public void Dispose()
        {
            if (_output == null)
                return;
            var catalog = Pdf.Internals.Catalog;
            if (OutputIntent != null)
                catalog.Elements["/OutputIntents"] = new PdfArray(Pdf, OutputIntent.Dictionary.Reference ?? (PdfItem)OutputIntent.Dictionary);
            if (Metadata != null)
                catalog.Elements["/Metadata"] = Metadata.Dictionary.Reference;
            ViewerSettings?.WriteTo(catalog);
            if (AssociatedFiles.Count > 0)
            {
                var array = new PdfArray(Pdf);
                AssociatedFiles.ForEach(f => array.Elements.Add(f.Dictionary));
                catalog.Elements["/AF"] = array;
            }
            if (PlainEmbeddedFiles.Count > 0)
            {
                var array = new PdfArray(Pdf);
                PlainEmbeddedFiles.ForEach(f => { array.Elements.Add(new PdfString(f.Name)); array.Elements.Add(f.Dictionary); });
                var embedded = new PdfDictionary(Pdf);
                embedded.Elements["/Names"] = array;
                var names = new PdfDictionary(Pdf);
                names.Elements["/EmbeddedFiles"] = embedded;
                catalog.Elements["/Names"] = names;
            }
            if (Pdf.PageCount > 0)
            {
                Pdf.Save(_output, false);
                return;
            }
            // PDFsharp saves no document without pages; a split after the last page gives one.
            string[] objects = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [] /Count 0 >>" };
            var text = new System.Text.StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(text.Length);
                text.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            text.Append("xref\n0 3\n0000000000 65535 f \n").Append(string.Concat(offsets.ConvertAll(o => o.ToString("0000000000") + " 00000 n \n")));
            text.Append("trailer\n<< /Size 3 /Root 1 0 R >>\nstartxref\n").Append(text.ToString().IndexOf("xref")).Append("\n%%EOF\n");
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text.ToString());
            _output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Copies an object of another document into this one, with everything it refers to; an
        /// object copied before is taken again.
        /// </summary>
        internal PdfItem CopyItem(PdfItem item)
        {
            if (item is PdfReference reference)
                return CopyItem(reference.Value);
            if (item is PdfObject source && Copied.TryGetValue(source, out PdfObject done))
                return done.IsIndirect ? (PdfItem)done.Reference : done;
            if (item is PdfDictionary dictionary)
            {
                var copy = new PdfDictionary(Pdf);
                Copied[dictionary] = copy;
                if (dictionary.IsIndirect)
                    Pdf.Internals.AddObject(copy);
                foreach (var element in dictionary.Elements)
                    if (element.Key != "/Length" && element.Key != "/Parent")
                        copy.Elements[element.Key] = CopyItem(element.Value);
                if (dictionary.Stream != null)
                    copy.CreateStream(dictionary.Stream.Value);
                return copy.IsIndirect ? (PdfItem)copy.Reference : copy;
            }
            if (item is PdfArray array)
            {
                var copy = new PdfArray(Pdf);
                Copied[array] = copy;
                if (array.IsIndirect)
                    Pdf.Internals.AddObject(copy);
                foreach (var element in array.Elements)
                    copy.Elements.Add(CopyItem(element));
                return copy.IsIndirect ? (PdfItem)copy.Reference : copy;
            }
            return item;
        }

        internal PdfDictionary CopyDictionary(PdfDictionary dictionary)
        {
            var copy = CopyItem(dictionary);
            return copy is PdfReference reference ? (PdfDictionary)reference.Value : (PdfDictionary)copy;
        }
    }

    public class PageList
    {
        private readonly Document _document;
        private readonly List<Page> _pages = new List<Page>();

        internal PageList(Document document)
        {
            _document = document;
            foreach (PdfPage page in document.Pdf.Pages)
                _pages.Add(new Page(document, page));
        }

        public int Count => _pages.Count;

        public Page this[int index] => _pages[index];

        /// <summary>
        /// A copied page is imported whole; a created one is written from its content, with the
        /// resources of the pages its elements came from.
        /// </summary>
        public void Add(Page page)
        {
            if (page.CopySource != null)
            {
                page.PdfPage = _document.Pdf.Pages.Add(page.CopySource);
            }
            else
            {
                var pdfPage = _document.Pdf.Pages.Add();
                pdfPage.MediaBox = new PdfRectangle(new PdfSharp.Drawing.XPoint(0, 0), new PdfSharp.Drawing.XPoint(page.Size.Width, page.Size.Height));
                if (page.Content.SourceResources != null)
                    pdfPage.Elements["/Resources"] = _document.CopyItem(page.Content.SourceResources);
                var content = new PdfContent(_document.Pdf);
                _document.Pdf.Internals.AddObject(content);
                content.CreateStream(page.Content.ToBytes());
                pdfPage.Elements["/Contents"] = content.Reference;
                page.PdfPage = pdfPage;
            }
            _pages.Add(page);
        }
    }

    public class Page
    {
        internal PdfPage PdfPage;
        internal PdfPage CopySource;

        internal Page(Document document, PdfPage pdfPage)
        {
            PdfPage = pdfPage;
            var box = pdfPage.MediaBox;
            Size = new Size { Width = box.Width, Height = box.Height };
            Content = new Content.Content(pdfPage);
        }

        private Page(Size size)
        {
            Size = size;
            Content = new Content.Content();
        }

        public Size Size { get; }

        public Content.Content Content { get; }

        public static Page Create(Document document, Size size)
        {
            return new Page(size);
        }

        public static Page Copy(Document document, Page page, PageCopyOptions options)
        {
            return new Page(page.Size) { CopySource = page.PdfPage };
        }
    }

    /// <summary>
    /// The output intent: a dictionary with the ICC profile of the output condition.
    /// </summary>
    public class IccBasedColorSpace
    {
        internal readonly PdfDictionary Dictionary;

        internal IccBasedColorSpace(PdfDictionary dictionary)
        {
            Dictionary = dictionary;
        }

        public static IccBasedColorSpace Copy(Document document, IccBasedColorSpace colorSpace)
        {
            return new IccBasedColorSpace(document.CopyDictionary(colorSpace.Dictionary));
        }
    }

    /// <summary>
    /// The document's XMP metadata stream.
    /// </summary>
    public class Metadata
    {
        internal readonly PdfDictionary Dictionary;

        internal Metadata(PdfDictionary dictionary)
        {
            Dictionary = dictionary;
        }

        /// <summary>
        /// A document without metadata gives null.
        /// </summary>
        public static Metadata Copy(Document document, Metadata metadata)
        {
            if (metadata == null)
                return null;
            var copy = document.CopyDictionary(metadata.Dictionary);
            if (!copy.IsIndirect)
                document.Pdf.Internals.AddObject(copy);
            return new Metadata(copy);
        }
    }

    /// <summary>
    /// An attached file: its file specification, and its name in the embedded files.
    /// </summary>
    public class FileReference
    {
        internal readonly string Name;
        internal readonly PdfDictionary Dictionary;

        internal FileReference(string name, PdfDictionary dictionary)
        {
            Name = name ?? dictionary.Elements.GetString("/F");
            Dictionary = dictionary;
        }

        public static FileReference Copy(Document document, FileReference fileReference)
        {
            return new FileReference(fileReference.Name, document.CopyDictionary(fileReference.Dictionary));
        }
    }
}
