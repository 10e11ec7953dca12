using System;
using Talvodor.Pdf;
using Talvodor.PdfSecure;

namespace Examples
{
    /// <summary>
    /// Secure (Talvodor.PdfSecure): opens a PDF, sets and reads an info entry, adds a signature,
    /// saves it with passwords and permissions and in memory, and shows the error texts of a failed
    /// call.
    /// </summary>
    internal static class SecureExample
    {
        public static int Run(string inputFile, string outputFile)
        {
            using (var secure = new Secure())
            {
                if (!secure.Open(inputFile, ""))
                {
                    Console.WriteLine("Open failed: {0} {1}", secure.ErrorCode, secure.ErrorMessage);
                    return 1;
                }
                Console.WriteLine("Pages: {0}, revisions: {1}", secure.PageCount, secure.RevisionCount);
                secure.SetInfoEntry("Title", "Secured example");
                Console.WriteLine("Title: {0}", secure.GetInfoEntry("Title"));
                secure.AddSignature(new Signature());
                Console.WriteLine("Signatures: {0}", secure.SignatureCount);
                bool saved = secure.SaveAs(outputFile, "user", "owner", PDFPermission.ePermPrint | PDFPermission.ePermCopy, 128, "", "");
                Console.WriteLine("SaveAs {0}: {1}", outputFile, saved);
                secure.SaveInMemory("user", "owner", PDFPermission.ePermPrint, 128, "", "");
                Console.WriteLine("Saved in memory: {0} bytes", secure.GetPdf().Length);
                if (!secure.Open(inputFile + ".missing", ""))
                    Console.WriteLine("Failed call: {0} {1}", secure.ErrorCode, secure.ErrorMessage);
            }
            return 0;
        }
    }
}
