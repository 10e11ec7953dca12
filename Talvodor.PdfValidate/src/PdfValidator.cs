using Talvodor.Pdf;
using System;
using System.Runtime.InteropServices;

namespace Talvodor.PdfValidate
{
   /// <summary>
   /// This class together with the class PdfError implements the functions necessary to validate PDF files.
   /// </summary>
   public class PdfValidator : IDisposable
   {
      internal IntPtr handle;

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern void PdfValidatorInitialize();

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern IntPtr PdfValidatorCreateObject();

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern void PdfValidatorDestroyObject(IntPtr handle);

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorSetLicenseKeyW(
         [In, MarshalAs(UnmanagedType.LPWStr)]
         string licenseKey);

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorGetLicenseIsValid();

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern IntPtr PdfValidatorGetProductVersionW();


      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern void PdfValidatorTerminate();

      /// <summary>
      /// Initializes the PdfValidator module.
      /// </summary>
      /// <remarks>
      /// Internal use: PdfValidator().
      /// </remarks>
      static PdfValidator()
      {
         // Runs once before any instance or static member is used, so the native module is
         // initialized before objects are created or the license is set.
         PdfValidatorInitialize();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="PdfValidator"/> class.
      /// </summary>
      public PdfValidator()
      {
         // Each instance owns its own native object, released by Dispose or the finalizer.
         handle = PdfValidatorCreateObject();
      }

      /// <summary>
      /// Wraps an existing native handle; this instance then destroys it on disposal like one it
      /// created itself.
      /// </summary>
      internal PdfValidator(IntPtr paramHandle)
      {
         handle = paramHandle;
      }

#pragma warning disable S1134
      /// <summary>
      /// Finalizes an instance of the <see cref="PdfValidator"/> class.
      /// </summary>
      ~PdfValidator()
      {
         // Runs only when Dispose was not called, so the native object is still destroyed.
         internalDispose();
      }
#pragma warning restore S1134

      /// <summary>
      /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
      /// </summary>
      public void Dispose()
      {
         internalDispose();
         // The native object is already destroyed, so finalization would have nothing left to do.
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Releases the underlying PdfValidator object.
      /// </summary>
      private void internalDispose()
      {
         if (handle != IntPtr.Zero)
         {
            PdfValidatorDestroyObject(handle);
         }

         // Clearing the handle keeps a repeated Dispose or a later finalizer from destroying the
         // object twice.
         handle = IntPtr.Zero;
      }

      /// <summary>
      /// Sets a license key.
      /// </summary>
      /// <param name="licenseKey">A valid license key.</param>
      /// <returns>
      ///     <c>true</c> if the license key is valid; otherwise, <c>false</c>.
      /// </returns>
      public static bool SetLicenseKey(string licenseKey)
      {
         // A static call, so the key applies to the native module as a whole rather than to one
         // instance.
         return PdfValidatorSetLicenseKeyW(licenseKey);
      }

      /// <summary>
      /// Returns whether the license key has been set and is valid.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if the license is valid; otherwise, <c>false</c>.
      /// </value>
      /// <remarks>
      /// If the license is invalid, set it with SetLicenseKey() or put it into the license file.
      /// </remarks>
      public static bool LicenseIsValid
      {
         get
         {
            return PdfValidatorGetLicenseIsValid();
         }
      }

      /// <summary>
      /// Returns whether the license key has been set and is valid.
      /// </summary>
      /// <returns>
      /// 	<c>true</c> if the license is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>
      /// If the license is invalid, set it with SetLicenseKey() or put it into the license file.
      /// </remarks>
      [Obsolete("Use property LicenseIsValid.")]
      public static bool GetLicenseIsValid()
      {
         return PdfValidatorGetLicenseIsValid();
      }

      /// <summary>
      /// Retrieves the product version number.
      /// </summary>
      /// <value>
      /// The product version number.
      /// </value>
      public static string ProductVersion
      {
         get
         {
            // The returned pointer refers to native memory that is not freed here, so only a copy
            // of the text is taken.
            IntPtr stringValueHandle = PdfValidatorGetProductVersionW();
            // A zero pointer is reported as null rather than as an empty string.
            if (stringValueHandle == IntPtr.Zero)
            {
               return null;
            }

            return Marshal.PtrToStringUni(stringValueHandle);
         }
      }

      /// <summary>
      /// Releases the native module set up by the static constructor; the static constructor will
      /// not run again in the same application domain to re-initialize it.
      /// </summary>
      public static void Terminate()
      {
         PdfValidatorTerminate();
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorClose(IntPtr handle);

      /// <summary>
      /// Closes the PDF file.
      /// </summary>
      /// <returns>
      /// <c>true</c> if the function succeeded; otherwise, <c>false</c>.
      /// </returns>
      public bool Close()
      {
         // Closes the document but keeps the native object, so the same instance can open another
         // file.
         return PdfValidatorClose(handle);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern PDFErrorCode PdfValidatorGetErrorCode(IntPtr handle);

      /// <summary>
      /// Gets the last error code.
      /// </summary>
      /// <value>
      /// The last error code.
      /// </value>
      public PDFErrorCode ErrorCode
      {
         get
         {
            return PdfValidatorGetErrorCode(handle);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern IntPtr PdfValidatorGetErrorMessageW(IntPtr handle);

      /// <summary>
      /// Gets the last error message.
      /// </summary>
      /// <value>
      /// The last error message.
      /// </value>
      public string ErrorMessage
      {
         get
         {
            // The pointer is owned by the native object and is copied at once, before later calls
            // can change the last error.
            IntPtr stringValueHandle = PdfValidatorGetErrorMessageW(handle);
            if (stringValueHandle == IntPtr.Zero)
            {
               return null;
            }

            return Marshal.PtrToStringUni(stringValueHandle);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern IntPtr PdfValidatorGetFirstError(IntPtr handle);

      /// <summary>
      /// Return the first error of a document.
      /// </summary>
      /// <returns>A reference to the error or null.</returns>
      /// <remarks>
      /// This function retrieves the first error of the last call to PdfValidate.
      /// </remarks>
      public PdfError GetFirstError()
      {
         // Starts the error list of the most recent validation; the wrapper gets its own
         // duplicated native error.
         IntPtr newHandle = PdfValidatorGetFirstError(handle);

         // No errors, or no validation yet, gives null instead of a wrapper around a zero handle.
         if (newHandle == IntPtr.Zero)
         {
            return null;
         }

         return new PdfError(newHandle);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern IntPtr PdfValidatorGetNextError(IntPtr handle);

      /// <summary>
      /// Return the next error of a document.
      /// </summary>
      /// <returns>A reference to the error or null.</returns>
      /// <remarks>
      /// This function retrieves the next error of the last call to PdfValidate.
      /// </remarks>
      public PdfError GetNextError()
      {
         // Continues from the previous first or next call; null marks the end of the list.
         IntPtr newHandle = PdfValidatorGetNextError(handle);
         if (newHandle == IntPtr.Zero)
         {
            return null;
         }

         return new PdfError(newHandle);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorOpenW(
                   IntPtr handle,
                   [In, MarshalAs(UnmanagedType.LPWStr)]
                string fileName,
                   [In, MarshalAs(UnmanagedType.LPWStr)]
                string password,
                    PDFCompliance compliance);

      /// <summary>
      /// Sets the input file.
      /// </summary>
      /// <param name="fileName">The full path and filename of the input file.</param>
      /// <param name="password">The password for an encrypted PDF file.</param>
      /// <param name="compliance">An instance of PDFCompliance.</param>
      /// <returns>
      /// <c>true</c> if the function succeeded; otherwise, <c>false</c>.
      /// </returns>
      public bool Open(
                   string fileName,
                   string password,
                   PDFCompliance compliance)
      {
         // Opening also fixes the compliance that the later Validate call checks against.
         return PdfValidatorOpenW(handle, fileName, password, compliance);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorOpenMemW(
                IntPtr handle,
                IntPtr ptr,
      UIntPtr length,
                [In, MarshalAs(UnmanagedType.LPWStr)]
                 string password,
                PDFCompliance compliance);

      /// <summary>
      /// Sets the input PDF document as byte array.
      /// </summary>
      /// <param name="memBlock">The byte array containing the input data.</param>
      /// <param name="password">The password for an encrypted PDF file.</param>
      /// <param name="compliance">An instance of PDFCompliance.</param>
      /// <returns>
      ///   <c>true</c> if the function succeeded; otherwise, <c>false</c>.
      /// </returns>
      public bool OpenMem(
     byte[] memBlock,
     string password,
     PDFCompliance compliance)
      {
         // The length is taken before pinning and passed as a native size; for example a 2,048
         // byte array is passed as a length of 2048.
         UIntPtr pointerLength = new UIntPtr((uint)memBlock.GetLongLength(0));
         // The array is pinned so the garbage collector cannot move it while the native side reads
         // from its address during the call.
         GCHandle gcHandle = GCHandle.Alloc(memBlock, GCHandleType.Pinned);
         // The pinned address and length describe the whole document, so the array must hold the
         // complete file.
         bool retVal = PdfValidatorOpenMemW(handle, gcHandle.AddrOfPinnedObject(), pointerLength, password, compliance);
         // The pin is released as soon as the call returns, so the native side must not keep the
         // address beyond this call.
         gcHandle.Free();
         return retVal;
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern Int32 PdfValidatorGetReportingLevel(IntPtr handle);

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern void PdfValidatorSetReportingLevel(
                          IntPtr handle,
                          Int32 reportingLevel);

      /// <summary>
      /// Gets or sets the reporting level.
      /// </summary>
      /// <value>
      /// The reporting level.
      /// </value>
      public Int32 ReportingLevel
      {
         get
         {
            return PdfValidatorGetReportingLevel(handle);
         }

         set
         {
            PdfValidatorSetReportingLevel(handle, value);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorGetStopOnError(IntPtr handle);

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern void PdfValidatorSetStopOnError(
                        IntPtr handle,
              bool stopOnError);

      /// <summary>
      /// Gets or sets a value indicating whether to stop on error.
      /// </summary>
      /// <value><c>true</c> if stop on error; otherwise, <c>false</c>.</value>
      public bool StopOnError
      {
         get
         {
            return PdfValidatorGetStopOnError(handle);
         }

         set
         {
            PdfValidatorSetStopOnError(handle, value);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorValidate(IntPtr handle);

      /// <summary>
      /// Validate PDF file.
      /// </summary>
      /// <returns>
      ///   <c>true</c> if the function succeeded; otherwise, <c>false</c>.
      /// </returns>
      public bool Validate()
      {
         // Uses the document and compliance given to Open or OpenMem, plus any profile, reporting
         // level and stop on error settings made before this call.
         return PdfValidatorValidate(handle);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern PDFConformanceCategory PdfValidatorGetCategories(IntPtr handle);

      /// <summary>
      /// Gets the conformance categories of the compliance.
      /// </summary>
      /// <value>
      /// The conformance categories of the compliance.
      /// </value>
      public PDFConformanceCategory Categories
      {
         get
         {
            // Reflects the most recent validation of this instance.
            return PdfValidatorGetCategories(handle);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern IntPtr PdfValidatorGetCategoryTextW(
                        IntPtr handle,
              PDFConformanceCategory conformanceCategory);

      /// <summary>
      /// Gets the category text.
      /// </summary>
      /// <param name="conformanceCategory">PDF comformance category.</param>
      /// <returns>The category description as a string.</returns>
      public string GetCategoryText(PDFConformanceCategory conformanceCategory)
      {
         // The returned text is native memory that is copied and not freed here.
         var stringValueHandle = PdfValidatorGetCategoryTextW(handle, conformanceCategory);
         // A category without text gives null rather than an empty string.
         if (stringValueHandle == IntPtr.Zero)
         {
            return null;
         }

         return Marshal.PtrToStringUni(stringValueHandle);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern PDFCompliance PdfValidatorGetCompliance(IntPtr handle);

      /// <summary>
      /// Gets the compliance of a document.
      /// </summary>
      /// <value>
      /// The compliance of a document.
      /// </value>
      public PDFCompliance Compliance
      {
         get
         {
            return PdfValidatorGetCompliance(handle);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorGetNoTempFiles(IntPtr handle);

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern void PdfValidatorSetNoTempFiles(IntPtr handle,
              bool noTempFiles);

      /// <summary>
      /// Gets or sets a value indicating whether no temporary files shall be used.
      /// </summary>
      /// <value>
      ///   <c>true</c> if no temporary files shall be used; otherwise, <c>false</c>.
      /// </value>
      public bool NoTempFiles
      {
         get
         {
            return PdfValidatorGetNoTempFiles(handle);
         }
         set
         {
            PdfValidatorSetNoTempFiles(handle, value);
         }
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorSetProfileW(
                        IntPtr handle,
                  string fileName);

      /// <summary>
      /// Sets the customer profile to be used for validation as a file.
      /// </summary>
      /// <param name="fileName">The full path and file name of customer profile.</param>
      /// <returns>
      /// <c>true</c> if the function succeeded; otherwise, <c>false</c>.
      /// </returns>
      public bool SetProfile(string fileName)
      {
         // Set before Validate so the custom profile is used for that run.
         return PdfValidatorSetProfileW(handle, fileName);
      }

      [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
      private static extern bool PdfValidatorSetProfileMem(
                   IntPtr handle,
                   IntPtr ptr,
         UIntPtr length);

      /// <summary>
      /// Sets the customer profile to be used for validation as a byte array.
      /// </summary>
      /// <param name="data">The byte array of customer profile.</param>
      /// <returns>
      /// <c>true</c> if the function succeeded; otherwise, <c>false</c>.
      /// </returns>
      public bool SetProfileMem(byte[] data)
      {
         // The length is taken from the array as it is, so a 500 byte profile is passed as a
         // length of 500.
         UIntPtr pointerLength = new UIntPtr((uint)data.GetLongLength(0));
         // The profile bytes are pinned so their address stays fixed while the native call reads
         // them.
         GCHandle gcHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
         bool retVal = PdfValidatorSetProfileMem(handle, gcHandle.AddrOfPinnedObject(), pointerLength);
         // The pin is released once the call returns, so the native side must not hold on to this
         // address afterwards.
         gcHandle.Free();
         return retVal;
      }
   }
}
