/*
 * xUnit tests that give PDFs built by TestFiles to PdfValidator and check its compliance, category
 * and error-list results, including the error codes for missing, non-PDF or unopened input. Each
 * test opens one validator in a using block, opens a file or byte array against a compliance
 * level, validates, then walks the findings with GetFirstError and GetNextError.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Talvodor.Pdf;
using Talvodor.PdfValidate;
using Xunit;

namespace Tests
{
    public class ValidatorTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into its own temp
        /// folder.
        /// </summary>
        private readonly string folder = TestFiles.NewFolder();

        private static List<PdfError> Errors(PdfValidator validator)
        {
            var errors = new List<PdfError>();
            // The loop ends at the first null, so the list keeps the validator's reporting order.
            for (var error = validator.GetFirstError(); error != null; error = validator.GetNextError())
                errors.Add(error);
            return errors;
        }

        [Fact]
        public void AConformingDocumentPassesPdfA1b()
        {
            // The PDF/A variant with a filled rectangle and no text carries the XMP claim and
            // needs no font.
            string file = TestFiles.PdfFile(folder, true, "0 0 1 rg 10 10 100 100 re f");
            using (var validator = new PdfValidator())
            {
                Assert.True(validator.Open(file, "", PDFCompliance.ePDFA1b));
                Assert.True(validator.Validate());
                Assert.Equal(PDFCompliance.ePDFA1b, validator.Compliance);
                Assert.Equal((PDFConformanceCategory)0, validator.Categories);
                Assert.Null(validator.GetFirstError());
            }
        }

        [Fact]
        public void AFailingDocumentListsEachFindingToTheEnd()
        {
            string file = TestFiles.PdfFile(folder, false, TestFiles.TextPage("text"));
            using (var validator = new PdfValidator())
            {
                Assert.True(validator.Open(file, "", PDFCompliance.ePDFA1b));
                Assert.False(validator.Validate());
                // This file lacks the header's binary comment and the XMP packet, and uses the
                // unembedded Helvetica. The test expects Compliance to be ePDF14 rather than the
                // requested level.
                Assert.Equal(PDFCompliance.ePDF14, validator.Compliance);
                Assert.Equal(PDFConformanceCategory.eConfFormat | PDFConformanceCategory.eConfMetaData | PDFConformanceCategory.eConfFont, validator.Categories);
                List<PdfError> errors = Errors(validator);
                Assert.Equal(new[] { PDFErrorCode.eConfFormat, PDFErrorCode.eConfMetadata, PDFErrorCode.eConfFont }, errors.ConvertAll(e => e.ErrorCode).ToArray());
                Assert.Null(validator.GetNextError());
                PdfError font = errors[2];
                Assert.Equal(file, font.FileName);
                Assert.Equal("The font Helvetica is not embedded.", font.Message);
                // TestFiles places the font at object 3.
                Assert.Equal(3, font.ObjectNo);
                Assert.Equal(1, font.Count);
                errors.ForEach(e => e.Dispose());
                Assert.Equal("Font", validator.GetCategoryText(PDFConformanceCategory.eConfFont));
            }
        }

        [Fact]
        public void VersionAndEncryptionRulesAndStopOnError()
        {
            byte[] pdf = TestFiles.Pdf(true, "q Q");
            // Both edits keep the xref offsets valid: the version string keeps its length, and the
            // trailer comes after every object and the xref table. /Encrypt reuses object 4, the
            // metadata.
            byte[] newer = Encoding.GetEncoding(28591).GetBytes(Encoding.GetEncoding(28591).GetString(pdf).Replace("%PDF-1.4", "%PDF-1.7").Replace("/Root 1 0 R", "/Root 1 0 R /Encrypt 4 0 R"));
            using (var validator = new PdfValidator())
            {
                Assert.True(validator.OpenMem(newer, "", PDFCompliance.ePDFA1b));
                Assert.False(validator.Validate());
                Assert.Equal(new[] { PDFErrorCode.eConfVersion, PDFErrorCode.eConfEncrypt }, Errors(validator).ConvertAll(e => e.ErrorCode).ToArray());
                // Input from memory has no file name, so the finding carries an empty one.
                Assert.Equal("", validator.GetFirstError().FileName);

                // Checked against ePDF17, the same bytes pass.
                Assert.True(validator.OpenMem(newer, "", PDFCompliance.ePDF17));
                Assert.True(validator.Validate());

                validator.StopOnError = true;
                Assert.True(validator.StopOnError);
                // With StopOnError set, the same input yields a single finding.
                Assert.True(validator.OpenMem(newer, "", PDFCompliance.ePDFA1b));
                Assert.False(validator.Validate());
                Assert.Single(Errors(validator));
            }
        }

        [Fact]
        public void ErrorPaths()
        {
            using (var validator = new PdfValidator())
            {
                // Validate before any successful open fails with eNotOpen.
                Assert.False(validator.Validate());
                Assert.Equal(PDFErrorCode.eNotOpen, validator.ErrorCode);
                Assert.False(validator.Open(Path.Combine(folder, "missing.pdf"), "", PDFCompliance.ePDFA1b));
                Assert.Equal(PDFErrorCode.eFileOpen, validator.ErrorCode);
                Assert.False(validator.OpenMem(Encoding.ASCII.GetBytes("plain text"), "", PDFCompliance.ePDFA1b));
                Assert.Equal(PDFErrorCode.eNotPdf, validator.ErrorCode);
                Assert.NotNull(validator.ErrorMessage);
                Assert.False(validator.SetProfile(Path.Combine(folder, "missing.profile")));
                Assert.False(validator.SetProfileMem(new byte[0]));
                // An empty profile is rejected while one byte is accepted; after only failed
                // opens, Close returns false.
                Assert.True(validator.SetProfileMem(new byte[] { 1 }));
                Assert.False(validator.Close());
            }
        }
    }
}
