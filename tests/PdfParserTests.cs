/*
 * Tests the parser that strips delimited key-value tokens out of a PDF's text and can split the
 * document at a split token. Each test builds small PDFs with TestFiles and parses them with a
 * PdfParser made for the given start and end sequences. It then reopens the written files with
 * PDFsharp to count pages and search the raw content streams.
 */
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using taldario.PDFCreator.Conversion.Processing.TalvoDorProcessing;
using Xunit;

namespace Tests
{
    public class PdfParserTests
    {
        private readonly string folder = TestFiles.NewFolder();

        /// <summary>
        /// Decodes the raw, unfiltered bytes of the page's first content stream as text, so tests
        /// can search for operators such as Tj and for leftover token text.
        /// </summary>
        private static string Text(string pdfFile, int page)
        {
            using (var document = PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import))
                return System.Text.Encoding.GetEncoding(28591).GetString(document.Pages[page].Contents.Elements.GetDictionary(0).Stream.UnfilteredValue);
        }

        private static int PageCount(string pdfFile)
        {
            using (var document = PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import))
                return document.PageCount;
        }

        [Fact]
        public void RemovesTokensKeepsTheirValuesAndSplits()
        {
            // Page 1 wraps its text in a q/Q group. Page 2 spreads one token over two text pieces
            // and adds a duplicate key, a token without a colon, a value containing a colon and a
            // split token. Page 3 follows the split.
            string input = TestFiles.PdfFile(folder, false,
                "q " + TestFiles.TextPage("Dear reader", "[[Author:Smith]]") + " Q",
                TestFiles.TextPage("[[Title:Annual", " Report]]", "[[Author:Jones]]", "[[NoColon]]", "[[Url:http://example.org]]", "[[SPLIT]]"),
                TestFiles.TextPage("after [[Kept:Token]]"));

            var parsed = new PdfParserFactory().BuildPdfParser("[[", "]]").ParseDocument(input);

            Assert.Equal(2, parsed.NumberOfPages);
            // Of the two Author tokens, the first value, Smith, is kept.
            Assert.Equal("Smith", parsed.UserToken.KeyValueDict["Author"]);
            // A token spread over two text pieces is joined before it is read.
            Assert.Equal("Annual Report", parsed.UserToken.KeyValueDict["Title"]);
            // Only the first colon separates key from value, so the URL keeps its own colon.
            Assert.Equal("http://example.org", parsed.UserToken.KeyValueDict["Url"]);
            // NoColon is dropped and the third page's token is never read, which leaves three
            // keys.
            Assert.Equal(3, parsed.UserToken.KeyValueDict.Count);
            // The parsed file is written beside the input, and the input file stays in place.
            Assert.Equal(Path.GetDirectoryName(input), Path.GetDirectoryName(parsed.Filename));
            Assert.Equal(2, PageCount(parsed.Filename));
            Assert.Contains("(Dear reader)Tj", Text(parsed.Filename, 0));
            Assert.DoesNotContain("[[", Text(parsed.Filename, 0) + Text(parsed.Filename, 1));
            // The token's text is removed from every piece it spans, including " Report]]".
            Assert.DoesNotContain("Report", Text(parsed.Filename, 1));
            Assert.Equal(1, PageCount(parsed.SplitDocument));
            // Pages after the split go into SplitDocument untouched, token included.
            Assert.Contains("[[Kept:Token]]", Text(parsed.SplitDocument, 0));
            Assert.True(File.Exists(input));
        }

        [Fact]
        public void OnlyAnExactSplitTokenOnALaterPageSplits()
        {
            // A single page holding only the split token yields no split document and keeps its
            // page.
            string single = TestFiles.PdfFile(folder, false, TestFiles.TextPage("[[SPLIT]]"));
            var parser = new PdfParser("[[", "]]");
            var parsed = parser.ParseDocument(single);
            Assert.Null(parsed.SplitDocument);
            Assert.Equal(1, parsed.NumberOfPages);

            // A split token that carries a value does not split.
            string named = TestFiles.PdfFile(folder, false, TestFiles.TextPage("[[SPLIT:1]]"), TestFiles.TextPage("second"));
            Assert.Null(parser.ParseDocument(named).SplitDocument);

            // A split token on the last page gives a split document with no pages.
            string last = TestFiles.PdfFile(folder, false, TestFiles.TextPage("first"), TestFiles.TextPage("[[SPLIT]]"));
            Assert.Equal(0, PageCount(parser.ParseDocument(last).SplitDocument));

            // A split token placed before a q/Q group on the first page still splits, so the
            // second page moves into the split document.
            string beforeGroup = TestFiles.PdfFile(folder, false, TestFiles.TextPage("[[SPLIT]]") + " q " + TestFiles.TextPage("grouped") + " Q", TestFiles.TextPage("second"));
            Assert.Equal(1, PageCount(parser.ParseDocument(beforeGroup).SplitDocument));

            // With << and >> as the sequences, [[...]] is ordinary text and only <<Name:Value>> is
            // read.
            string other = TestFiles.PdfFile(folder, false, TestFiles.TextPage("<<Name:Value>>", "[[Name:Ignored]]"));
            var withOtherSequences = new PdfParser("<<", ">>").ParseDocument(other);
            Assert.Equal("Value", withOtherSequences.UserToken.KeyValueDict["Name"]);
        }
    }
}
