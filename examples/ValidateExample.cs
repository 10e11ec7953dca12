/*
 * Opens one PDF for a PDF/A-1b check with an empty password, runs the validation, prints every
 * finding, and returns an exit code: 0 if the file conforms, 1 if opening fails or it does not
 * conform.
 */
using System;
using Talvodor.Pdf;
using Talvodor.PdfValidate;

namespace Examples
{
    /// <summary>
    /// PdfValidator (Talvodor.PdfValidate): validates a PDF against PDF/A-1b and prints each error.
    /// </summary>
    internal static class ValidateExample
    {
        public static int Run(string pdfFile)
        {
            using (var validator = new PdfValidator())
            {
                if (!validator.Open(pdfFile, "", PDFCompliance.ePDFA1b))
                {
                    Console.WriteLine("Open failed: {0} {1}", validator.ErrorCode, validator.ErrorMessage);
                    return 1;
                }
                bool conforms = validator.Validate();
                Console.WriteLine("Conforms to PDF/A-1b: {0} (claims {1}, categories {2})", conforms, validator.Compliance, validator.Categories);
                // Findings are read only after Validate, as a cursor: GetFirstError starts it and
                // GetNextError moves on until it gives null.
                for (var error = validator.GetFirstError(); error != null; error = validator.GetNextError())
                {
                    // Each finding is disposed once its line is printed, before the next one is
                    // fetched.
                    using (error)
                        Console.WriteLine("{0} object {1} page {2}: {3} ({4})", error.ErrorCode, error.ObjectNo, error.PageNo, error.Message, error.FileName);
                }
                return conforms ? 0 : 1;
            }
        }
    }
}
