namespace Talvodor.Pdf
{
    /// <summary>
    /// Error code of the last call to a native engine (Secure, PdfValidator) or of one validation
    /// finding (PdfError). The values must match the ones the engines return.
    /// </summary>
    public enum PDFErrorCode : int
    {
        /// <summary>The call succeeded.</summary>
        eSuccess = 0,
        /// <summary>A file could not be opened or read, for example because it does not exist.</summary>
        eFileOpen = 1,
        /// <summary>A file could not be created or written.</summary>
        eFileCreate = 2,
        /// <summary>The data is not a PDF document.</summary>
        eNotPdf = 3,
        /// <summary>No document is open, or the call needs a state that is not there (no session).</summary>
        eNotOpen = 4,
        /// <summary>An argument is missing or out of range.</summary>
        eIllegalArgument = 5,

        /// <summary>Validation: the header's PDF version is above the one the compliance allows.</summary>
        eConfVersion = 0x100,
        /// <summary>Validation: the document is encrypted, which the compliance forbids.</summary>
        eConfEncrypt = 0x101,
        /// <summary>Validation: the document has no XMP metadata.</summary>
        eConfMetadata = 0x102,
        /// <summary>Validation: the file structure breaks a rule (header comment, end of file marker).</summary>
        eConfFormat = 0x103,
        /// <summary>Validation: a font is not embedded.</summary>
        eConfFont = 0x104,
    }
}
