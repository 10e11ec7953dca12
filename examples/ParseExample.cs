using System;
using taldario.PDFCreator.Conversion.Processing.TalvoDorProcessing;

namespace Examples
{
    /// <summary>
    /// PdfParser (taldario.PDFCreator.Conversion.Processing): removes the [[Key:Value]] tokens from
    /// a PDF and splits it at [[SPLIT]].
    /// </summary>
    internal static class ParseExample
    {
        public static int Run(string pdfFile)
        {
            var parsedFile = new PdfParser("[[", "]]").ParseDocument(pdfFile);
            Console.WriteLine("Cleaned copy: {0} ({1} pages)", parsedFile.Filename, parsedFile.NumberOfPages);
            Console.WriteLine("Split document: {0}", parsedFile.SplitDocument ?? "none");
            foreach (var pair in parsedFile.UserToken.KeyValueDict)
                Console.WriteLine("{0} = {1}", pair.Key, pair.Value);
            return 0;
        }
    }
}
