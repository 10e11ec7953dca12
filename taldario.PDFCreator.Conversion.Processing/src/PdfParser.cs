/*
 * Rewrites a PDF into a uniquely named copy beside it, with every text fragment that holds
 * user-token markers removed from the page content, and gathers the token key/value pairs into the
 * returned ParsedFile. ParseDocument walks the pages in order, and ParsePageForUserTokens streams
 * each page's content elements, recursing into groups. Text goes through
 * SetTokenStringAndTextStatus, which strips marker fragments and builds a token string; SetTokens
 * then cuts that string into tokens, and ParseTokenList turns them into pairs or a split signal. A
 * split marker ends the main copy after the page that holds it, and the later pages are written
 * unchanged to a second file. The open and close sequences given to the constructor, usually
 * through PdfParserFactory, define what counts as a marker.
 */
namespace taldario.PDFCreator.Conversion.Processing.TalvoDorProcessing
{
    using Jobs.Jobs;
    using PdfProcessingInterface;
    using SystemInterface.IO;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using TalvoDor.FourHeights.PdfToolbox.Pdf;
    using TalvoDor.FourHeights.PdfToolbox.Pdf.Content;
    using TalvoDor.FourHeights.PdfToolbox.Pdf.Navigation;

    public class PdfParser : IPdfParser
    {
        /// <summary>
        /// Marker delimiters matched with string.Contains, so they must not be null; an empty
        /// sequence is found in every string, so every text fragment would then be treated as token
        /// text.
        /// </summary>
        private readonly string _parameterOpenSequence;
        private readonly string _parameterCloseSequence;

        public PdfParser(string parameterOpenSequence, string parameterCloseSequence)
        {
            _parameterOpenSequence = parameterOpenSequence;
            _parameterCloseSequence = parameterCloseSequence;
        }

        public ParsedFile ParseDocument(string pdfFile)
        {
            // The output gets a fresh name in the input's directory, so the source file is only
            // read, never overwritten.
            var parsedFile = new ParsedFile(GenerateUniqueFilename(pdfFile));
            using (var inputStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read))
            using (var inDocument = Document.Open(inputStream))
            using (var outputStream = new FileStream(parsedFile.Filename, FileMode.Create, FileAccess.ReadWrite))
            using (var outDocument = Document.Create(outputStream))
            {
                // Document-level data is copied first; page content is rebuilt below, page by
                // page, with markers stripped.
                CopyDocumentData(inDocument, outDocument);

                for (var i = 0; i < inDocument.Pages.Count; i++)
                {
                    var page = inDocument.Pages[i];
                    // A blank page of the same size receives the filtered content, rather than
                    // copying the page whole, so that marker text can be left out.
                    var newPage = Page.Create(outDocument, page.Size);
                    var parseResult = ParsePageForUserTokens(page.Content, newPage.Content, outDocument, parsedFile);
                    outDocument.Pages.Add(newPage);
                    // Counts only pages written to the main output, including the page that holds
                    // a split marker.
                    parsedFile.NumberOfPages++;

                    // A split on a one-page document is ignored, and the page is kept as a normal
                    // page.
                    if (parseResult != ParseResult.SplitDocument || inDocument.Pages.Count == 1)
                        continue;

                    // The pages after index i go to a second file; the break then leaves them out
                    // of the main output, so for example a split on page 2 of 5 keeps pages 1–2
                    // here and puts 3–5 in the split file.
                    parsedFile.SplitDocument = CreateNewDocumentFromPageIndex(inDocument, pdfFile, i).Filename;
                    break;
                }
            }

            return parsedFile;
        }

        /// <summary>
        /// Copies every content element from inContent to outContent except text elements left
        /// empty once marker fragments are removed. It returns SplitDocument if this content or any
        /// nested group held a split token.
        /// </summary>
        private ParseResult ParsePageForUserTokens(Content inContent, Content outContent, Document outDocument, ParsedFile parsedFile)
        {
            var parseResult = ParseResult.RegularDocument;
            var inContentExtractor = new ContentExtractor(inContent) { Ungrouping = UngroupingSelection.SafelyUngroupable };
            using (var outContentGenerator = new ContentGenerator(outContent, false))
            {
                // Token state is local to each call, so a nested group parses its own tokens. The
                // list is never cleared within a call, so each later closed token re-reads earlier
                // ones; the duplicate-key check keeps that from adding pairs twice.
                var tokenStringList = new List<string>();
                var tokenString = "";
                var textStatus = TextStatus.Default;

                foreach (var inContentElement in inContentExtractor)
                {
                    if (inContentElement is GroupElement inGroup)
                    {
                        var outGroup = GroupElement.CopyWithoutContent(outDocument, inGroup);
                        // The group's inner content is parsed into the copied group, so markers
                        // inside groups are removed too; the copied group is what is written. A split
                        // marker found before the group stays in force.
                        if (ParsePageForUserTokens(inGroup.Group.Content, outGroup.Group.Content, outDocument, parsedFile) == ParseResult.SplitDocument)
                            parseResult = ParseResult.SplitDocument;
                        outContentGenerator.AppendContentElement(outGroup);
                        continue;
                    }
                    // The copy is what gets edited, so removing fragments leaves the input
                    // document's text untouched.
                    var outContentElement = ContentElement.Copy(outDocument, inContentElement);
                    if (outContentElement is TextElement outText)
                    {
                        var newText = SetTokenStringAndTextStatus(outText.Text, ref tokenString, ref textStatus);

                        // Tokens are evaluated only when a text element ends in the closed state;
                        // a token opened but not closed waits for later elements on the same
                        // content.
                        if (textStatus == TextStatus.ClosedToken)
                        {
                            SetTokens(tokenString, ref tokenStringList);
                            parseResult = ParseTokenList(tokenStringList, parsedFile, parseResult);

                            tokenString = "";
                            textStatus = TextStatus.Default;
                        }

                        // If every fragment was marker text, the element is dropped entirely;
                        // otherwise only its remaining fragments are written.
                        if (newText.Count == 0)
                            continue;
                    }

                    outContentGenerator.AppendContentElement(outContentElement);
                }

                return parseResult;
            }
        }

        /// <summary>
        /// Removes, in place, each fragment that contains a delimiter or lies inside an open token,
        /// and appends that fragment's text to tokenString. It returns the same Text object, now
        /// holding only the visible fragments.
        /// </summary>
        private Text SetTokenStringAndTextStatus(Text text, ref string tokenString, ref TextStatus textStatus)
        {
            for (var index = 0; index < text.Count; index++)
            {
                if (!ContainsUserTokenParameterSequence(text[index].Text) && textStatus != TextStatus.OpenedToken)
                    continue;

                UpdateTokenStringAndTextStatus(text[index], ref tokenString, ref textStatus);

                text.RemoveAt(index);
                // Stepping back after RemoveAt keeps the fragment that moved into this slot from
                // being skipped.
                index--;
            }

            return text;
        }

        private bool ContainsUserTokenParameterSequence(string textString) => textString.Contains(_parameterOpenSequence) || textString.Contains(_parameterCloseSequence);

        /// <summary>
        /// A fragment with an opening delimiter but no closing one puts the state into OpenedToken,
        /// so later plain fragments are collected until a closing fragment arrives.
        /// </summary>
        private void UpdateTokenStringAndTextStatus(TextFragment fragment, ref string tokenString, ref TextStatus textStatus)
        {
            switch (GetFragmentType(fragment))
            {
                case FragmentType.OpenTokenFragment:
                    tokenString += fragment.Text;
                    textStatus = TextStatus.OpenedToken;
                    break;
                case FragmentType.CloseTokenFragment:
                case FragmentType.FullTokenFragment:
                    tokenString += fragment.Text;
                    textStatus = TextStatus.ClosedToken;
                    break;
                case FragmentType.RegularFragment:
                default:
                    tokenString += textStatus == TextStatus.OpenedToken ? fragment.Text : "";
                    break;
            }
        }

        /// <summary>
        /// The open sequence is checked first, so a fragment holding both delimiters counts as a
        /// full token whatever their order.
        /// </summary>
        private FragmentType GetFragmentType(TextFragment textFragment)
        {
            if (textFragment.Text.Contains(_parameterOpenSequence))
                return textFragment.Text.Contains(_parameterCloseSequence) ? FragmentType.FullTokenFragment : FragmentType.OpenTokenFragment;

            return textFragment.Text.Contains(_parameterCloseSequence) ? textFragment.Text.Contains(_parameterOpenSequence) ? FragmentType.FullTokenFragment : FragmentType.CloseTokenFragment : FragmentType.RegularFragment;
        }

        /// <summary>
        /// Splits on each character of the close sequence, drops blank pieces, trims the rest and
        /// re-appends the close sequence. With "[[" and "]]", "[[Author:Smith]][[SPLIT]]" gives
        /// "[[Author:Smith]]" and "[[SPLIT]]". A character of the close sequence therefore always
        /// ends a token, so a value cannot contain one.
        /// </summary>
        private void SetTokens(string tokenString, ref List<string> tokens)
        {
            foreach (var substring in tokenString.Split(_parameterCloseSequence.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()))
            {
                var token = "";
                foreach (var letter in substring)
                {
                    if (_parameterCloseSequence.Contains(letter))
                    {
                        token += _parameterCloseSequence;
                        tokens.Add(token);
                        break;
                    }
                    token += letter.ToString();
                }
                token += _parameterCloseSequence;
                tokens.Add(token);
            }
        }

        /// <summary>
        /// Writes into the shared ParsedFile, so pairs collect across all pages and nested groups;
        /// the incoming parseResult is passed through unless a split token is found.
        /// </summary>
        private ParseResult ParseTokenList(IEnumerable<string> tokens, ParsedFile parsedFile, ParseResult parseResult)
        {
            foreach (var tokenString in tokens.Where(tokenString => !string.IsNullOrWhiteSpace(tokenString)))
            {
                if (IsSplitToken(tokenString))
                {
                    parseResult = ParseResult.SplitDocument;
                    continue;
                }
                // Every token other than the split marker is split at its first colon. The key is
                // what lies between the open sequence and the colon, and the value is what lies
                // between the colon and the close sequence, colons included. For example,
                // "[[Author:Smith]]" gives the key "Author" and the value "Smith". A token without
                // a colon holds no pair and is left out.
                var pair = tokenString.Split(new[] { ':' }, 2);
                if (pair.Length < 2)
                    continue;
                var key = pair[0].Substring(_parameterOpenSequence.Length);
                var value = pair[1].Substring(0, pair[1].Length - _parameterCloseSequence.Length);

                // The first value seen for a key anywhere in the document wins, and later ones are
                // ignored.
                if (parsedFile.UserToken.KeyValueDict.ContainsKey(key))
                    continue;

                parsedFile.UserToken.AddKeyValuePair(key, value);
            }

            return parseResult;
        }

        /// <summary>
        /// An exact, case-sensitive match: with "[[" and "]]" only "[[SPLIT]]" counts once trimmed,
        /// and a split token yields no key/value pair.
        /// </summary>
        private bool IsSplitToken(string textString) => textString == _parameterOpenSequence + "SPLIT" + _parameterCloseSequence;

        /// <summary>
        /// Copies pages from pageIndex + 1 onward whole, so their marker text is kept. The returned
        /// ParsedFile carries only the new filename.
        /// </summary>
        private static ParsedFile CreateNewDocumentFromPageIndex(Document inDocument, string pdfFile, int pageIndex)
        {
            var filename = GenerateUniqueFilename(pdfFile);

            using (var outputStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite))
            using (var outDocument = Document.Create(outputStream))
            {
                CopyDocumentData(inDocument, outDocument);
                for (var i = pageIndex + 1; i < inDocument.Pages.Count; i++)
                {
                    var newPage = Page.Copy(outDocument, inDocument.Pages[i], new PageCopyOptions());
                    outDocument.Pages.Add(newPage);
                }
            }

            return new ParsedFile(filename);
        }

        /// <summary>
        /// Builds "name_&lt;guid&gt;.pdf" in the original directory, for example "doc.pdf" becomes
        /// "doc_&lt;guid&gt;.pdf", and draws a new GUID until no file with that name exists.
        /// </summary>
        private static string GenerateUniqueFilename(string originalFilename)
        {
            string filename;
            do
            {
                var tempFilename = PathSafe.GetFileNameWithoutExtension(originalFilename);
                var directory = PathSafe.GetDirectoryName(originalFilename);
                filename = $"{tempFilename}_{Guid.NewGuid()}.pdf";
                filename = PathSafe.Combine(directory, filename);
            } while (File.Exists(filename));

            return filename;
        }

        private static void CopyDocumentData(Document inDoc, Document outDoc)
        {
            // An output intent is optional, so it is copied only when the input has one; the other
            // properties are copied unconditionally.
            if (inDoc.OutputIntent != null)
                outDoc.OutputIntent = IccBasedColorSpace.Copy(outDoc, inDoc.OutputIntent);

            outDoc.Metadata = Metadata.Copy(outDoc, inDoc.Metadata);
            outDoc.ViewerSettings = ViewerSettings.Copy(outDoc, inDoc.ViewerSettings);

            var associatedFilesCollection = outDoc.AssociatedFiles;
            foreach (var fileReference in inDoc.AssociatedFiles)
            {
                associatedFilesCollection.Add(FileReference.Copy(outDoc, fileReference));
            }

            var plainEmbeddedFilesCollection = outDoc.PlainEmbeddedFiles;
            foreach (var fileReference in inDoc.PlainEmbeddedFiles)
            {
                plainEmbeddedFilesCollection.Add(FileReference.Copy(outDoc, fileReference));
            }
        }

        /// <summary>
        /// How a text fragment relates to the delimiters: neither, only the open sequence, only the
        /// close sequence, or both.
        /// </summary>
        private enum FragmentType
        {
            RegularFragment,

            OpenTokenFragment,

            CloseTokenFragment,

            FullTokenFragment
        }

        /// <summary>
        /// Tells ParseDocument whether the page that was just parsed should end the main output.
        /// </summary>
        private enum ParseResult
        {
            RegularDocument,

            SplitDocument
        }

        /// <summary>
        /// Token scan state within one content stream: ClosedToken is reset to Default once the
        /// collected tokens are parsed.
        /// </summary>
        private enum TextStatus
        {
            Default,

            OpenedToken,

            ClosedToken
        }
    }

    public class PdfParserFactory : IPdfParserFactory
    {
        /// <summary>
        /// Each call returns a new parser, so different delimiter pairs can be used side by side.
        /// </summary>
        public IPdfParser BuildPdfParser(string parameterOpenSequence, string parameterCloseSequence)
        {
            return new PdfParser(parameterOpenSequence, parameterCloseSequence);
        }
    }
}
