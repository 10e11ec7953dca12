/*
 * Tests the Secure wrapper around a PDF document: opening from a file or memory, info entries,
 * encrypted saving to a file or memory, revisions, metadata, stamps, sessions and signatures.
 * Calls report success as a bool and leave details in ErrorCode and ErrorMessage. Several tests
 * call a method both before and after Open or OpenMem to show that it needs an open document.
 */
using System;
using System.IO;
using System.Text;
using Talvodor.Pdf;
using Talvodor.PdfSecure;
using Xunit;

namespace Tests
{
    public class SecureTests
    {
        private readonly string folder = TestFiles.NewFolder();

        [Fact]
        public void OpensSetsInfoAndSavesToFileAndMemory()
        {
            string input = TestFiles.PdfFile(folder, false, TestFiles.TextPage("one"), TestFiles.TextPage("two"));
            string output = Path.Combine(folder, "out.pdf");
            // The first block edits and saves, and the second reopens the written file.
            using (var secure = new Secure())
            {
                Assert.True(secure.Open(input, ""));
                Assert.Equal(2, secure.PageCount);
                secure.SetInfoEntry("Title", "Grüße");
                Assert.Equal("Grüße", secure.GetInfoEntry("Title"));
                Assert.Null(secure.GetInfoEntry("Subject"));
                // Both saves get the same passwords, permission and arguments, and the copy in
                // memory must equal the file byte for byte.
                Assert.True(secure.SaveAs(output, "user", "owner", PDFPermission.ePermPrint, 128, "", ""));
                Assert.True(secure.SaveInMemory("user", "owner", PDFPermission.ePermPrint, 128, "", ""));
                Assert.Equal(File.ReadAllBytes(output), secure.GetPdf());
            }
            using (var saved = new Secure())
            {
                Assert.True(saved.Open(output, ""));
                Assert.Equal(2, saved.PageCount);
                // The saved file has two revisions: the first is exactly the input, so the changes
                // were appended to the original bytes, and the second spans the whole file.
                Assert.Equal(2, saved.RevisionCount);
                byte[] first = saved.GetRevision(0);
                Assert.Equal(File.ReadAllBytes(input), first);
                Assert.Equal(File.ReadAllBytes(output).Length, saved.GetRevision(1).Length);
                // A revision index past the last gives null.
                Assert.Null(saved.GetRevision(2));
                // The trailer of the second revision refers to an Info dictionary, which holds the
                // new title.
                Assert.Contains("/Info 9 0 R", Encoding.ASCII.GetString(saved.GetRevision(1)));
            }
        }

        [Fact]
        public void FailedCallsSayWhy()
        {
            using (var secure = new Secure())
            {
                // Each failure sets its own code: eFileOpen for a missing file, with the path in
                // the message, eNotPdf for bytes that are not a PDF, and eNotOpen for saving with
                // no open document.
                Assert.False(secure.Open(Path.Combine(folder, "missing.pdf"), ""));
                Assert.Equal(PDFErrorCode.eFileOpen, secure.ErrorCode);
                Assert.Contains("missing.pdf", secure.ErrorMessage);

                Assert.False(secure.OpenMem(Encoding.ASCII.GetBytes("not a pdf"), ""));
                Assert.Equal(PDFErrorCode.eNotPdf, secure.ErrorCode);

                Assert.False(secure.SaveInMemory("", "", PDFPermission.ePermNoEncryption, 128, "", ""));
                Assert.Equal(PDFErrorCode.eNotOpen, secure.ErrorCode);
                // PageCount is -1 while no document is open.
                Assert.Equal(-1, secure.PageCount);

                Assert.True(secure.OpenMem(TestFiles.Pdf(false, "q Q"), ""));
                Assert.Equal(1, secure.PageCount);
                // Writing into a folder that does not exist gives eFileCreate.
                Assert.False(secure.SaveAs(Path.Combine(folder, "no", "such", "dir.pdf"), "", "", PDFPermission.ePermNoEncryption, 128, "", ""));
                Assert.Equal(PDFErrorCode.eFileCreate, secure.ErrorCode);
                // Close succeeds once and returns false when nothing is open.
                Assert.True(secure.Close());
                Assert.False(secure.Close());
            }
        }

        [Fact]
        public void DisposingTwiceIsHarmless()
        {
            var secure = new Secure();
            Assert.True(secure.OpenMem(TestFiles.Pdf(false, "q Q"), ""));
            // A second Dispose must not throw, and the closed document reports -1 pages.
            secure.Dispose();
            secure.Dispose();
            Assert.Equal(-1, secure.PageCount);
        }

        [Fact]
        public void MetadataComesFromTheDocumentAFileOrAStream()
        {
            string metadataFile = Path.Combine(folder, "meta.xml");
            File.WriteAllText(metadataFile, "<x:xmpmeta>file</x:xmpmeta>");
            using (var secure = new Secure())
            {
                // The bool passed to TestFiles.Pdf decides whether the test PDF carries a metadata
                // packet: with true GetMetadata returns XMP, and with false it returns null.
                Assert.True(secure.OpenMem(TestFiles.Pdf(true, "q Q"), ""));
                Assert.StartsWith("<?xpacket begin", Encoding.UTF8.GetString(secure.GetMetadata()));
                // SetMetadata replaces the packet with the file's contents; a missing file fails
                // with eFileOpen.
                Assert.True(secure.SetMetadata(metadataFile));
                Assert.Equal("<x:xmpmeta>file</x:xmpmeta>", Encoding.UTF8.GetString(secure.GetMetadata()));
                Assert.False(secure.SetMetadata(Path.Combine(folder, "missing.xml")));
                Assert.Equal(PDFErrorCode.eFileOpen, secure.ErrorCode);
                // The stream is read during the call, so the new metadata is still returned after
                // the stream is disposed.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes("<x:xmpmeta>stream</x:xmpmeta>")))
                    Assert.True(secure.SetMetadataStream(stream));
                Assert.Equal("<x:xmpmeta>stream</x:xmpmeta>", Encoding.UTF8.GetString(secure.GetMetadata()));
            }
            using (var secure = new Secure())
            {
                Assert.True(secure.OpenMem(TestFiles.Pdf(false, "q Q"), ""));
                Assert.Null(secure.GetMetadata());
            }
        }

        [Fact]
        public void StampsNeedAReadableStampDocument()
        {
            string stamps = Path.Combine(folder, "stamps.xml");
            File.WriteAllText(stamps, "<pdfstamp/>");
            using (var secure = new Secure())
            {
                // AddStamps fails until a document is open. After that, a minimal stamp document
                // as a file or a byte array is enough, while a missing file or empty bytes fail.
                Assert.False(secure.AddStamps(stamps));
                Assert.True(secure.OpenMem(TestFiles.Pdf(false, "q Q"), ""));
                Assert.True(secure.AddStamps(stamps));
                Assert.False(secure.AddStamps(Path.Combine(folder, "missing.xml")));
                Assert.Equal(PDFErrorCode.eFileOpen, secure.ErrorCode);
                Assert.True(secure.AddStampsMem(Encoding.UTF8.GetBytes("<pdfstamp/>")));
                Assert.False(secure.AddStampsMem(new byte[0]));
            }
        }

        [Fact]
        public void SessionsAndSignaturesKeepTheirState()
        {
            using (var secure = new Secure())
            {
                // Session properties can only be set between BeginSession and EndSession, and
                // EndSession succeeds only once.
                Assert.False(secure.TestSession());
                Assert.False(secure.SetSessionPropertyString("Password", "x"));
                Assert.True(secure.BeginSession("File"));
                Assert.True(secure.SetSessionPropertyString("Password", "x"));
                Assert.True(secure.SetSessionPropertyBytes("Certificate", new byte[] { 1, 2 }));
                Assert.True(secure.TestSession());
                Assert.True(secure.EndSession());
                Assert.False(secure.EndSession());

                var request = new Signature();
                // Signatures need an open document. AddSignature and AddSignatureField each add
                // one, while AddDocMDPSignature is refused here and adds none.
                Assert.False(secure.AddSignature(request));
                Assert.True(secure.OpenMem(TestFiles.Pdf(false, "q Q"), ""));
                Assert.True(secure.AddSignature(request));
                Assert.True(secure.AddSignatureField(request));
                Assert.False(secure.AddDocMDPSignature(request, 4));
                Assert.Equal(2, secure.SignatureCount);
                Assert.Null(secure.GetSignature(2));

                // Index 0 is the signature and index 1 is the unsigned field, which validates only
                // after SignSignatureField.
                Signature signed = secure.GetSignature(0), field = secure.GetSignature(1);
                Assert.True(secure.ValidateSignature(signed));
                Assert.False(secure.ValidateSignature(field));
                Assert.True(secure.SignSignatureField(field));
                Assert.True(secure.ValidateSignature(field));
                // Removing the field lowers the count, and the removed signature no longer
                // validates.
                Assert.True(secure.RemoveSignatureField(field));
                Assert.Equal(1, secure.SignatureCount);
                Assert.False(secure.ValidateSignature(field));
            }
        }
    }
}
