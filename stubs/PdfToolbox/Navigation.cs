// Stand-in for the navigation part of the PDF toolbox (TalvoDor.FourHeights.PdfToolbox.Pdf.Navigation)
// that PdfParser calls: the viewer settings of a document (page layout, page mode and viewer
// preferences), copied through PDFsharp.
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace TalvoDor.FourHeights.PdfToolbox.Pdf.Navigation
{
    public class ViewerSettings
    {
        private static readonly string[] Keys = { "/PageLayout", "/PageMode", "/ViewerPreferences" };
        private readonly PdfItem[] _values = new PdfItem[Keys.Length];

        internal ViewerSettings(PdfCatalog catalog)
        {
            for (int i = 0; i < Keys.Length; i++)
                _values[i] = catalog.Elements[Keys[i]];
        }

        private ViewerSettings()
        {
        }

        public static ViewerSettings Copy(Document document, ViewerSettings settings)
        {
            var copy = new ViewerSettings();
            for (int i = 0; i < Keys.Length; i++)
                copy._values[i] = settings._values[i] == null ? null : document.CopyItem(settings._values[i]);
            return copy;
        }

        internal void WriteTo(PdfCatalog catalog)
        {
            for (int i = 0; i < Keys.Length; i++)
                if (_values[i] != null)
                    catalog.Elements[Keys[i]] = _values[i];
        }
    }
}
