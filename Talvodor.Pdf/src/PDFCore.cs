namespace Talvodor.Pdf
{
  #region PDFPageLayout enum containing the appearance of pages when opening PDF files

  /// <summary>
  /// The PDFPageLayout enum specifies the appearance of pages when opening
  /// PDF files. PDFPageLayout can be one of the following types:
  /// </summary>
  public enum PDFPageLayout
  {
    /// <summary>
    /// ePageLayoutSinglePage Display one page at a time.
    /// </summary>
    ePageLayoutSinglePage = 0,

    /// <summary>
    /// ePageLayoutOneColumn Display pages in one column.
    /// </summary>
    ePageLayoutOneColumn = 1,

    /// <summary>
    /// ePageLayoutTwoColumnLeft Display the pages in two columns, with odd-numbered pages on the left.
    /// </summary>
    ePageLayoutTwoColumnLeft = 2,

    /// <summary>
    /// ePageLayoutTwoColumnRight Display the pages in two columns, with odd-numbered pages on the right.
    /// </summary>
    ePageLayoutTwoColumnRight = 3,

    /// <summary>
    /// ePageLayoutTwoPageLeft Display the pages two at a time, with odd-numbered pages on the left.
    /// </summary>
    ePageLayoutTwoPageLeft = 4,

    /// <summary>
    /// ePageLayoutTwoPageRight Display the pages two at a time, with odd-numbered pages on the right.
    /// </summary>
    ePageLayoutTwoPageRight = 5
  };

  #endregion PDFPageLayout enum containing the appearance of pages when opening PDF files

  #region PDFPageMode enum containing the appearance of the document when opening

  /// <summary>
  /// The PDFPageMode enum specifies the appearance of the document when opening.
  /// PDFPageMode can be one of the following six types:
  /// </summary>
  public enum PDFPageMode
  {
    /// <summary>
    /// ePageModeUseNone Neither document outline nor thumbnail images visible
    /// </summary>
    ePageModeUseNone = 0,

    /// <summary>
    /// ePageModeUseOutlines Document outline visible
    /// </summary>
    ePageModeUseOutlines = 1,

    /// <summary>
    /// ePageModeUseThumbs Thumbnail images visible
    /// </summary>
    ePageModeUseThumbs = 2,

    /// <summary>
    /// ePageModeFullScreen Full-screen mode, with no menu bar, window
    /// controls, or any other window visible
    /// </summary>
    ePageModeFullScreen = 3,

    /// <summary>
    /// ePageModeUseOC Optional content group panel visible
    /// </summary>
    ePageModeUseOC = 4,

    /// <summary>
    /// ePageModeUseAttachments Attachments panel visible
    /// </summary>
    ePageModeUseAttachments = 5
  };

  #endregion PDFPageMode enum containing the appearance of the document when opening

  #region PDF permission flag enums

  /// <summary>
  /// The PDFPermission enum lists flags to specify the permissions assigned to the user
  /// when opening an encrypted PDF document.
  /// PDFPermission can be one of the following types:
  /// </summary>
  [System.Flags]
  public enum PDFPermission
  {
    /// <summary>
    /// Document can be printed (eg. in qualities worse than high resolution).
    /// </summary>
    ePermPrint = (1 << 2),

    /// <summary>
    /// Document can be modified.
    /// </summary>
    ePermModify = (1 << 3),

    /// <summary>
    /// Document can be copied, pages can be extracted.
    /// </summary>
    ePermCopy = (1 << 4),

    /// <summary>
    /// Annotations can be added or modified, form fields can be created or modified.
    /// </summary>
    ePermAnnotate = (1 << 5),

    /// <summary>
    /// Form fields can be filled (dedicated permission bit of the standard security
    /// handler, independently from ePermAnnotate).
    /// </summary>
    ePermFillForms = (1 << 8),

    /// <summary>
    /// The document can be used for accessibility.
    /// </summary>
    ePermSupportDisabilities = (1 << 9),

    /// <summary>
    /// The document can be assembled.
    /// </summary>
    ePermAssemble = (1 << 10),

    /// <summary>
    /// Document can be printed in high resolution.
    /// </summary>
    ePermDigitalPrint = (1 << 11),

    /// <summary>
    /// Document can be modified in all available ways.
    /// </summary>
    ePermAll = ePermPrint | ePermModify | ePermCopy | ePermAnnotate |
                   ePermFillForms | ePermSupportDisabilities |
                   ePermAssemble | ePermDigitalPrint,

    /// <summary>
    /// The document is not encrypted.
    /// </summary>
    ePermNoEncryption = -1,

    /// <summary>
    /// No permissions are given to the user. The document is encrypted, but it can
    /// still be viewed.
    /// </summary>
    ePermNone = 0,
  };

  #endregion PDF permission flag enums

  #region PDFDoc rebuild flags

  /// <summary>
  /// The PDFRebuildOption flags specify whether (and in which ways) the PDFDoc.Rebuild function
  /// can modify a document. The optimization modifies the document in a
  /// lossless way. This means that the resulting document contains the same
  /// information and looks visually identical.
  /// </summary>
  [System.Flags]
  public enum PDFRebuildOption
  {
    /// <summary>
    /// Streams are fixed - recompressed if necessary.
    /// </summary>
    eRebuildStreams = 1,

    /// <summary>
    /// Fonts are fixed - fonts that expose data structure errors (e.g. causing Adobe Reader X to crash) are recompressed or embedded if possible.
    /// </summary>
    eRebuildFonts = 2,

    /// <summary>
    /// Fonts are converted to Type 1, wherever possible (see also eRebuildFonts).
    /// </summary>
    eRebuildFontsAsType1 = 4
  };

  #endregion PDFDoc rebuild flags

  #region PDFDoc recovery flags

  /// <summary>
  ///  The PDFRecoveryOption flags specify if (and how) PDFDoc is able to recover corrupt files.
  /// </summary>
  [System.Flags]
  public enum PDFRecoveryOption
  {
    /// <summary>
    /// Recover from data corruption detected in the cross reference index. If this fails, recover pages by ignoring the index entirely and instead gather all PDF objects in the input stream.
    /// </summary>
    eRecoverXREF = 1,

    /// <summary>
    /// Recover from data corruption detected in the page tree. This will usually require recovering the document's xref and gathering all PDF objects in the process.
    /// </summary>
    eRecoverPages = 2,

    /// <summary>
    /// Deprecated in Version 4.7. This option has no effect and will be removed in future versions
    /// </summary>
    [System.Obsolete("Deprecated in Version 4.7. This option has no effect and will be removed in future versions")]
    eRecoverImages = 4
  };

  #endregion PDFDoc recovery flags

  #region PDFDoc strip flags

  /// <summary>
  /// The PDFStripType flags specify which elements should be stripped from a document, e.g. for
  /// production or workflow purposes.
  /// </summary>
  [System.Flags]
  public enum PDFStripType
  {
    /// <summary>
    /// Article threads will be removed.
    /// </summary>
    eStripThreads = (1 << 0),

    /// <summary>
    /// Metadata streams from the documents catalogue and all page objects are removed.
    /// </summary>
    eStripMetadata = (1 << 1),

    /// <summary>
    /// “Piece-Info” dictionaries are removed from the documents catalogue and all pages.
    /// </summary>
    eStripPieceInfo = (1 << 2),

    /// <summary>
    /// Structure tree information is removed.
    /// </summary>
    eStripStructTree = (1 << 3),

    /// <summary>
    /// Preview images of each page that may be provided by the PDF generator (page dictionary's Thumb entry) will be removed.
    /// </summary>
    eStripThumb = (1 << 4),

    /// <summary>
    /// The spider information: Part-, Art- and RegistryNames dictionaries are removed from the documents catalogue and all page objects.
    /// </summary>
    eStripSpider = (1 << 5),

    /// <summary>
    /// Alternates and OPI dictionaries are removed from all page objects and KeyAlternates and OPI entries are removed from image XObjects contained in the documents object store.
    /// </summary>
    eStripAlternates = (1 << 6),

    /// <summary>
    /// The document's forms.
    /// </summary>
    eStripForms = (1 << 7),

    /// <summary>
    /// Links will be removed.
    /// </summary>
    eStripLinks = (1 << 8),

    /// <summary>
    /// <em>Both</em> form and non-form annotations will be removed.
    /// </summary>
    eStripAnnots = (1 << 9),

    /// <summary>
    /// This selects forms, links AND annotations at once.
    /// </summary>
    eStripFormsAnnots = eStripForms | eStripLinks | eStripAnnots,

    /// <summary>
    /// Output-Intents will be stripped.
    /// </summary>
    eStripOutputIntents = (1 << 10),

    /// <summary>
    /// Select all elements for removal.
    /// </summary>
    eStripAll = eStripThreads | eStripMetadata | eStripPieceInfo |
                    eStripStructTree | eStripThumb | eStripSpider |
                    eStripAlternates | eStripFormsAnnots | eStripLinks |
                    eStripOutputIntents | (1 << 11),
  };

  #endregion PDFDoc strip flags

  #region PDFDoc extract text configuration

  /// <summary>
  /// Identifies configuration options for the text extract process. These describe the configuration of the helper PDFDoc used by the text extractor.
  /// </summary>
  public enum PDFTextExtractConfiguration
  {
    /// <summary>
    /// Prevent the text extract process from breaking text at text state boundaries.
    /// </summary>
    eTECBreakTextState = 1,

    /// <summary>
    /// Prevent the text extract process from breaking text at graphics state boundaries.
    /// </summary>
    eTECBreakGraphicsState = 2,

    /// <summary>
    /// Prevent the text extract process from breaking text at spaces that have a Unicode assignment.
    /// </summary>
    eTECBreakSpaceUnicode = 4,

    /// <summary>
    /// Cause the text extract process to merge spaces into one space with regard to the nominal space width during text extractions that take
    /// positioning information into account.
    /// </summary>
    eTECPosMergeSingleSpace = 8,

    /// <summary>
    /// Cause the text extract process to merge spaces into multiple spaces depending on the nominal space width and the glyph positions during
    /// text extractions that take positioning information into account.
    /// </summary>
    eTECPosMergeMultiSpace = 16,
  };

  #endregion PDFDoc extract text configuration
}
