using Talvodor.Pdf;
using System;
using System.Runtime.InteropServices;

namespace Talvodor.PdfValidate
{
    /// <summary>
    /// This class represents an error created during PDF validation.
    /// </summary>
    /// <remarks>
    /// Instances of this class can be retrieved from class PdfValidator.
    /// </remarks>
    public class PdfError : IDisposable
    {
        internal IntPtr handle;

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr PdfValidatorErrorDupObject(IntPtr handle);

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern void PdfValidatorErrorFreeObject(IntPtr handle);

        /// <summary>
        /// Only the validator creates errors, passing the handle returned by its first or next
        /// error lookup.
        /// </summary>
        internal PdfError(IntPtr paramHandle)
        {
            // The native error is duplicated so this object owns its own copy, which it frees on
            // disposal independently of the validator's iteration.
            handle = PdfValidatorErrorDupObject(paramHandle);
        }

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int PdfValidatorErrorGetFileNameW(
                    IntPtr handle,
                    IntPtr stringParam,
                    int length);

        /// <summary>
        /// Gets the file name of this error.
        /// </summary>
        /// <value>
        /// The file name of this error.
        /// </value>
        public string FileName
        {
            get
            {
                // 1024 bytes hold 512 UTF-16 characters, which matches the length of 512 passed
                // next.
                IntPtr p = Marshal.AllocHGlobal(1024);
                // The length argument counts characters, not bytes, so it is half the allocated
                // byte size.
                PdfValidatorErrorGetFileNameW(handle, p, 512);
                // The text is read up to its terminating null character, so the native side must
                // write one within the buffer.
                string s = Marshal.PtrToStringUni(p);
                // The buffer is freed after copying, since the returned string is a managed copy.
                Marshal.FreeHGlobal(p);
                return s;
            }
        }

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int PdfValidatorErrorGetCount(IntPtr handle);

        /// <summary>
        /// Gets the count of this error in the source file.
        /// </summary>
        /// <value>
        /// The count of this error in the source file.
        /// </value>
        public int Count
        {
            get
            {
                return PdfValidatorErrorGetCount(handle);
            }
        }

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern PDFErrorCode PdfValidatorErrorGetErrorCode(IntPtr handle);

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public PDFErrorCode ErrorCode
        {
            get
            {
                return PdfValidatorErrorGetErrorCode(handle);
            }
        }

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int PdfValidatorErrorGetMessageW(
                    IntPtr handle,
                    IntPtr stringParam,
                    int length);

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                // 1024 bytes give room for 512 UTF-16 characters, matching the 512 passed below.
                IntPtr p = Marshal.AllocHGlobal(1024);
                // The character count passed here must stay in step with the byte size allocated
                // above.
                PdfValidatorErrorGetMessageW(handle, p, 512);
                string s = Marshal.PtrToStringUni(p);
                // The managed string is already copied, so the unmanaged buffer can be released.
                Marshal.FreeHGlobal(p);
                return s;
            }
        }

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int PdfValidatorErrorGetObjectNo(IntPtr handle);

        /// <summary>
        /// Gets the object no of the source file object in which the error occured.
        /// </summary>
        /// <value>
        /// The object no of the source file object in which the error occured.
        /// </value>
        public int ObjectNo
        {
            get
            {
                return PdfValidatorErrorGetObjectNo(handle);
            }
        }

        [DllImport("PdfValidatorAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int PdfValidatorErrorGetPageNo(IntPtr handle);

        /// <summary>
        /// Gets the number of the source file page in which the error occured.
        /// </summary>
        /// <value>
        /// The number of the source file page in which the error occured.
        /// </value>
        public int PageNo
        {
            get
            {
                return PdfValidatorErrorGetPageNo(handle);
            }
        }

#pragma warning disable S1134
        ~PdfError()
#pragma warning restore S1134
        {
            // Runs only if Dispose was not called, so the native copy is still released.
            internalDispose();
        }

        public void Dispose()
        {
            internalDispose();
            // The native copy is already freed, so finalization is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shared by Dispose and the finalizer; clearing the handle afterwards makes a second call
        /// do nothing.
        /// </summary>
        private void internalDispose()
        {
            if (handle != IntPtr.Zero)
            {
                // The duplicated error object is released here, matching the duplication done in
                // the constructor.
                PdfValidatorErrorFreeObject(handle);
            }

            // Zeroing prevents a double free when Dispose is followed by finalization or a
            // repeated Dispose.
            handle = IntPtr.Zero;
        }
    }
}
