/*
 * Interfaces for parsing a PDF into a ParsedFile, and a factory that builds parsers from open and
 * close sequences.
 */
using Jobs.Jobs;

namespace PdfProcessingInterface
{
    public interface IPdfParser
    {
        ParsedFile ParseDocument(string pdfFile);
    }

    public interface IPdfParserFactory
    {
        IPdfParser BuildPdfParser(string parameterOpenSequence, string parameterCloseSequence);
    }
}
