using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Talvodor.PdfSecure
{
    /// <summary>
    /// PdfSecure.NET API for digitally signing documents with .NET.
    /// </summary>
    public class Secure : IDisposable
    {
        /// <summary>
        /// Native object handle. IntPtr.Zero marks an instance that has been disposed, or that the
        /// native side failed to create; after disposal every member still forwards this zero
        /// handle to the library.
        /// </summary>
        internal IntPtr handle;

        #region P/Invoke
        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureInitialize")]
        private static extern void PdfSecureInitialize();

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureCreateObject")]
        private static extern IntPtr PdfSecureCreateObject();

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureDestroyObject")]
        private static extern void PdfSecureDestroyObject(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetLicenseKeyW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSetLicenseKeyW(string licenseKey);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetLicenseIsValid")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureGetLicenseIsValid();

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetProductVersionW")]
        private static extern IntPtr PdfSecureGetProductVersionW();

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureTerminate")]
        private static extern void PdfSecureTerminate();

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureClose")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureClose(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetErrorCode")]
        private static extern Talvodor.Pdf.PDFErrorCode PdfSecureGetErrorCode(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetErrorMessageW")]
        private static extern IntPtr PdfSecureGetErrorMessageW(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetPdf")]
        private static extern IntPtr PdfSecureGetPdf(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureBeginSessionW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureBeginSessionW(IntPtr handle, string provider);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureEndSession")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureEndSession(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetSessionPropertyStringW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSetSessionPropertyStringW(IntPtr handle, string name, string value);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetSessionPropertyBytesW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSetSessionPropertyBytesW(IntPtr handle, string name, IntPtr ptr, UIntPtr length);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureTestSession")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureTestSession(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureOpenW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureOpenW(IntPtr handle, string fileName, string password);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureOpenMemW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureOpenMemW(IntPtr handle, IntPtr ptr, UIntPtr length, string password);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetInfoEntryW")]
        private static extern void PdfSecureSetInfoEntryW(IntPtr handle, string key, string value);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetInfoEntryW")]
        private static extern IntPtr PdfSecureGetInfoEntryW(IntPtr handle, string key);


        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetPageCount")]
        private static extern Int32 PdfSecureGetPageCount(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSaveAsW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSaveAsW(IntPtr handle, string fileName, string userPwd, string ownerPwd, Talvodor.Pdf.PDFPermission permissionFlags, int keyLength, string strF, string stmF);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSaveInMemoryW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSaveInMemoryW(IntPtr handle, string userPwd, string ownerPwd, Talvodor.Pdf.PDFPermission permissionFlags, int keyLength, string strF, string stmF);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddSignature")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddSignature(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddDocMDPSignature")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddDocMDPSignature(IntPtr handle, IntPtr signature, Int32 accessPermissions);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddSignatureField")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddSignatureField(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSignSignatureField")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSignSignatureField(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureRemoveSignatureField")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureRemoveSignatureField(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddPreparedSignature")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddPreparedSignature(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddTimeStampSignature")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddTimeStampSignature(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetSignatureCount")]
        private static extern Int32 PdfSecureGetSignatureCount(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetSignature")]
        private static extern IntPtr PdfSecureGetSignature(IntPtr handle, Int32 index);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSignPreparedSignature")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSignPreparedSignature(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureValidateSignature")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureValidateSignature(IntPtr handle, IntPtr signature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetRevisionCount")]
        private static extern Int32 PdfSecureGetRevisionCount(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetRevision")]
        private static extern UIntPtr PdfSecureGetRevision(IntPtr handle, Int32 iRevision, IntPtr retBuffer, UIntPtr retBufferLength);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetMetadata")]
        private static extern IntPtr PdfSecureGetMetadata(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetMetadataW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSetMetadataW(IntPtr handle, string srcFileName);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetMetadataStream")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureSetMetadataStream(IntPtr handle, ref Talvodor.Pdf.TPDFStreamDescriptor sdStream);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetNoCache")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureGetNoCache(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetNoCache")]
        private static extern void PdfSecureSetNoCache(IntPtr handle, bool noCache);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddStampsW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddStampsW(IntPtr handle, string fileName);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureAddStampsMem")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PdfSecureAddStampsMem(IntPtr handle, IntPtr ptr, UIntPtr length);


        // Properties

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetForceEncryption")]
        private static extern bool PdfSecureGetForceEncryption(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetForceEncryption")]
        private static extern void PdfSecureSetForceEncryption(IntPtr handle, bool forceEncryption);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetForceSignature")]
        private static extern bool PdfSecureGetForceSignature(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetForceSignature")]
        private static extern void PdfSecureSetForceSignature(IntPtr handle, bool forceSignature);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureGetLinearize")]
        private static extern bool PdfSecureGetLinearize(IntPtr handle);

        [DllImport("PdfSecureAPI.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "PdfSecureSetLinearize")]
        private static extern void PdfSecureSetLinearize(IntPtr handle, bool linearize);
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// The static constructor runs once per AppDomain, before the first instance or static
        /// member is used, so the native library is always initialized before any other call into
        /// it.
        /// </summary>
        static Secure()
        {
            PdfSecureInitialize();
        }

        /// <summary>
        /// Create new instance of PdfSecure.
        /// </summary>
        public Secure()
        {
            // The returned handle is not checked, so a failed creation leaves handle at zero
            // without throwing.
            this.handle = PdfSecureCreateObject();
        }

        /// <summary>
        /// Wraps an existing native handle. This instance then destroys that handle when it is
        /// disposed or finalized.
        /// </summary>
        internal Secure(IntPtr paramHandle)
        {
            this.handle = paramHandle;
        }

        /// <summary>
        /// The finalizer is a fallback for callers that skip Dispose; it destroys the native object
        /// on the finalizer thread.
        /// </summary>
        ~Secure()
        {
            internalDispose();
        }

        public void Dispose()
        {
            internalDispose();
            // Suppressing finalization after an explicit dispose stops the native object from
            // being destroyed a second time.
            GC.SuppressFinalize(this);
        }

        private void internalDispose()
        {
            // The zero check makes repeated Dispose calls, and Dispose followed by finalization,
            // destroy the native object only once.
            if (this.handle != IntPtr.Zero)
            {
                PdfSecureDestroyObject(this.handle);
            }
            this.handle = IntPtr.Zero;
        }
        #endregion

        // static methods

        /// <summary>
        /// Set license key.
        /// </summary>
        public static bool SetLicenseKey(string licenseKey)
        {
            return PdfSecureSetLicenseKeyW(licenseKey);
        }

        /// <summary>
        /// Test if the license of the library is valid.
        /// </summary>
        public static bool LicenseIsValid
        {
            get
            {
                return PdfSecureGetLicenseIsValid();
            }
        }

        /// <summary>
        /// Test if the license of the library is valid.
        /// </summary>
        [Obsolete("Use property LicenseIsValid.")]
        public static bool GetLicenseIsValid()
        {
            return PdfSecureGetLicenseIsValid();
        }

        /// <summary>
        /// Get the product version.
        /// </summary>
        /// <returns>Version number</returns>
        public static string ProductVersion
        {
            get
            {
                // The native string is copied with PtrToStringUni and the pointer is not freed
                // here, so the native side keeps ownership of its memory.
                IntPtr ptrStr = PdfSecureGetProductVersionW();
                if (ptrStr == IntPtr.Zero)
                {
                    return null;
                }
                return Marshal.PtrToStringUni(ptrStr);
            }
        }

        /// <summary>
        /// Destroy all known instances of the Secure class and terminate the library.
        /// </summary>
        public static void Terminate()
        {
            // Acts on the whole library, not on one instance. Instances still alive afterwards
            // hold handles that their own Dispose or finalizer will still pass to
            // PdfSecureDestroyObject.
            PdfSecureTerminate();
        }

        /// <summary>
        /// Close current item.
        /// </summary>
        public Boolean Close()
        {
            // Closes the current document but keeps the native object, so this instance can open
            // another document; only Dispose destroys the object.
            return PdfSecureClose(this.handle);
        }

        // error handling

        /// <summary>
        /// Get error code of last call to method.
        /// </summary>
        public Talvodor.Pdf.PDFErrorCode ErrorCode
        {
            get
            {
                // Reflects only the most recent native call on this same handle, so it must be
                // read before any other call is made on this instance.
                return PdfSecureGetErrorCode(this.handle);
            }
        }

        /// <summary>
        /// Get error message in case last call to method failed.
        /// </summary>
        public String ErrorMessage
        {
            get
            {
                // The native side owns the message buffer; it is copied at once because a later
                // call may overwrite it.
                IntPtr ptrStr = PdfSecureGetErrorMessageW(this.handle);
                if (ptrStr == IntPtr.Zero)
                {
                    return null;
                }
                return Marshal.PtrToStringUni(ptrStr);
            }
        }

        // hSecure functions

        /// <summary>
        /// Get pdf bytes of opened pdf.
        /// </summary>
        /// <return></return>
        public byte[] GetPdf()
        {
            IntPtr ptr = PdfSecureGetPdf(this.handle);
            if (ptr == IntPtr.Zero)
                return null;
            // The native side returns a pointer to a PDFByteArray descriptor rather than the bytes
            // themselves; the bytes are copied into a managed array so the caller does not depend
            // on the lifetime of the native buffer.
            Talvodor.Pdf.PDFByteArray pdfByteArray = (Talvodor.Pdf.PDFByteArray)Marshal.PtrToStructure(ptr, typeof(Talvodor.Pdf.PDFByteArray));
            // A null data pointer and a zero size both give null, so callers cannot tell an empty
            // document from a failed call except through ErrorCode.
            if (pdfByteArray.data == IntPtr.Zero || pdfByteArray.size == 0)
                return null;
            byte[] pdfBytes = new byte[pdfByteArray.size];
            // The size is narrowed to Int32 for Marshal.Copy, so the copy is only correct for
            // sizes that fit in an Int32.
            Marshal.Copy(pdfByteArray.data, pdfBytes, 0, (Int32)pdfByteArray.size);
            return pdfBytes;
        }

        /// <summary>
        /// Start session for specified crypto provider.
        /// </summary>
        /// <param name="provider">Provider name (File/MSCAPI/PKCS11/BlueCrypt/SecureTrust/Gemalto)</param>
        public Boolean BeginSession(string provider)
        {
            // The provider name is passed through unchecked; the later session property and
            // signing calls depend on this session.
            return PdfSecureBeginSessionW(this.handle, provider);
        }

        /// <summary>
        /// End crypto session.
        /// </summary>
        public Boolean EndSession()
        {
            return PdfSecureEndSession(this.handle);
        }

        /// <summary>
        /// Set string property of crypto session.
        /// </summary>
        /// <param name="name">Property name (FileName/Password/Description/Slot/Pin/Cardname/AppId/UserId/UserPwd/K3C3O/ServerId/ServerUrl/ServerPwd)</param>
        /// <param name="value">Property value</param>
        public Boolean SetSessionPropertyString(string name, string value)
        {
            return PdfSecureSetSessionPropertyStringW(this.handle, name, value);
        }

        /// <summary>
        /// Set bytes property of crypto session.
        /// </summary>
        /// <param name="name">Property name (Changes/Certificate/AppId/UserId/UserPwd/K3C3O/ServerId/ServerPwd)</param>
        /// <param name="value">Property value</param>
        public Boolean SetSessionPropertyBytes(string name, byte[] value)
        {
            // The length is cast to UInt32, so a byte count is only carried correctly below 4 GiB.
            // A null array throws on GetLongLength before anything is pinned. Pinning is required
            // because the native call receives a raw address, not a marshaled array.
            UIntPtr length = new UIntPtr((UInt32)value.GetLongLength(0));
            GCHandle pin = GCHandle.Alloc(value, GCHandleType.Pinned);
            bool bRet = PdfSecureSetSessionPropertyBytesW(this.handle, name, pin.AddrOfPinnedObject(), length);
            // The pin is freed right after the call, so the native side must not keep the pointer
            // past the call's return. The pin is not freed in a finally block, so an exception
            // from the native call would leave it allocated.
            pin.Free();

            return bRet;
        }

        /// <summary>
        /// Test crypto session by performing some signature/verification operations.
        /// </summary>
        public Boolean TestSession()
        {
            return PdfSecureTestSession(this.handle);
        }

        /// <summary>
        /// Open PDF file.
        /// </summary>
        /// <param name="fileName">File name of source file, or NULL for new document.</param>
        /// <param name="password">Password for encrypted source files</param>
        /// <returns>TRUE on success, or FALSE on error.</returns>
        public Boolean Open(string fileName, string password)
        {
            // A null fileName is passed through; the doc comment describes this as creating a new
            // document.
            return PdfSecureOpenW(this.handle, fileName, password);
        }

        /// <summary>
        /// Open PDF from memory.
        /// </summary>
        /// <param name="memBlock">Memory block containing the PDF image</param>
        /// <param name="password">Password for encrypted source files</param>
        /// <returns>TRUE on success, or FALSE on error.</returns>
        public Boolean OpenMem(byte[] memBlock, string password)
        {
            // Same pinning pattern as SetSessionPropertyBytes: a null block throws here, and the
            // length is truncated to 32 bits. The array is unpinned once the call returns, so any
            // later access by the library to this memory would not be covered by the pin.
            UIntPtr length = new UIntPtr((UInt32)memBlock.GetLongLength(0));
            GCHandle pin = GCHandle.Alloc(memBlock, GCHandleType.Pinned);
            bool bRet = PdfSecureOpenMemW(this.handle, pin.AddrOfPinnedObject(), length, password);
            pin.Free();

            return bRet;
        }

        /// <summary>
        /// Set info entry in info dictionary of PDF.
        /// </summary>
        /// <param name="key">Description</param>
        /// <param name="value">Instance/file identifier containing info</param>
        public void SetInfoEntry(string key, string value)
        {
            PdfSecureSetInfoEntryW(this.handle, key, value);
        }

        /// <summary>
        /// Get info entry in info dictionary of PDF.
        /// </summary>
        /// <param name="key">Description</param>
        /// <return>Instance/file identifier containing info</return>
        public string GetInfoEntry(string key)
        {
            // A null pointer, meaning the entry is absent or the call failed, is returned as null
            // rather than an empty string.
            IntPtr ptrStr = PdfSecureGetInfoEntryW(this.handle, key);
            if (ptrStr == IntPtr.Zero)
            {
                return null;
            }
            return Marshal.PtrToStringUni(ptrStr);
        }

        /// <summary>
        /// Get number of pages in PDF.
        /// </summary>
        public Int32 PageCount
        {
            get
            {
                return PdfSecureGetPageCount(this.handle);
            }
        }

        /// <summary>
        /// Save changes in PDF document in specific file.
        /// </summary>
        /// <param name="fileName">File name of new PDF document</param>
        /// <param name="userPwd">User password</param>
        /// <param name="ownerPwd">Owner password</param>
        /// <param name="permissionFlags">Permission flags</param>
        /// <param name="keyLength">Key length (40 or 128)</param>
        /// <param name="strF">String encryption method (V2 only)</param>
        /// <param name="stmF">Stream encryption method (V2 only)</param>
        public Boolean SaveAs(string fileName, string userPwd, string ownerPwd, Talvodor.Pdf.PDFPermission permissionFlags, Int32 keyLength, string strF, string stmF)
        {
            // All arguments go to the native side unchecked, including keyLength, for which the
            // doc comment names 40 or 128.
            return PdfSecureSaveAsW(this.handle, fileName, userPwd, ownerPwd, permissionFlags, keyLength, strF, stmF);
        }

        /// <summary>
        /// Save changes of PDF document in memory.
        /// </summary>
        /// <param name="userPwd">User password</param>
        /// <param name="ownerPwd">Owner password</param>
        /// <param name="permissionFlags">Permission flags</param>
        /// <param name="keyLength">Key length (40 or 128)</param>
        /// <param name="strF">String encryption method (V2 only)</param>
        /// <param name="stmF">Stream encryption method (V2 only)</param>
        public Boolean SaveInMemory(string userPwd, string ownerPwd, Talvodor.Pdf.PDFPermission permissionFlags, Int32 keyLength, string strF, string stmF)
        {
            // The saved bytes are kept on the native side; read them afterwards with GetPdf.
            return PdfSecureSaveInMemoryW(this.handle, userPwd, ownerPwd, permissionFlags, keyLength, strF, stmF);
        }

        /// <summary>
        /// Digitally sign document, by adding an Adobe.PPKLite signature.
        /// </summary>
        /// <param name="signature">Signature object to use</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean AddSignature(Signature signature)
        {
            // Passes the signature's native handle without a null check, so a null signature
            // throws NullReferenceException before the native call is made.
            return PdfSecureAddSignature(this.handle, signature.handle);
        }

        /// <summary>
        /// Use this high-level function to digitally sign a PDF document using property /DocMDP.
        /// </summary>
        /// <param name="signature">Signature object to use</param>
        /// <param name="accessPermissions">Specifies the access permissions (1, 2, or 3)</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean AddDocMDPSignature(Signature signature, Int16 accessPermissions)
        {
            // Int16 is widened to the Int32 the native call expects; the allowed values are the
            // ones named in the doc comment.
            return PdfSecureAddDocMDPSignature(this.handle, signature.handle, accessPermissions);
        }

        /// <summary>
        /// Add invisible signature field to PDF document.
        /// </summary>
        /// <param name="signature">Signature object to use</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean AddSignatureField(Signature signature)
        {
            return PdfSecureAddSignatureField(this.handle, signature.handle);
        }

        /// <summary>
        /// Sign an existing invisible signature field of a PDF document.
        /// </summary>
        /// <param name="signature">Signature object to use</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean SignSignatureField(Signature signature)
        {
            return PdfSecureSignSignatureField(this.handle, signature.handle);
        }

        /// <summary>
        /// Remove existing signature field from PDF document.
        /// </summary>
        /// <param name="signature">Signature object to use</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean RemoveSignatureField(Signature signature)
        {
            return PdfSecureRemoveSignatureField(this.handle, signature.handle);
        }

        /// <summary>
        /// Add invisible signature PKCS#7 of known size to PDF document.
        /// </summary>
        /// <param name="signature">Prepared signature object to use</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean AddPreparedSignature(Signature signature)
        {
            return PdfSecureAddPreparedSignature(this.handle, signature.handle);
        }

        /// <summary>
        /// Add unsigned RFC3161 time-stamp signature to document.
        /// </summary>
        /// <param name="signature">Prepared signature object to use</param>
        /// <returns>Returns TRUE on success</returns>
        public Boolean AddTimeStampSignature(Signature signature)
        {
            return PdfSecureAddTimeStampSignature(this.handle, signature.handle);
        }

        /// <summary>
        /// Get number of signatures in document.
        /// </summary>
        /// <returns>Returns ≥ 0 on success, -1 on fault</returns>
        public Int32 SignatureCount
        {
            get
            {
                return PdfSecureGetSignatureCount(this.handle);
            }
        }

        /// <summary>
        /// Get signature object by index (not name).
        /// </summary>
        /// <param name="index">Index of the signature (0 .. SignatureCount - 1)</param>
        /// <returns>Signature object to use</returns>
        public Signature GetSignature(Int32 index)
        {
            // A zero pointer, for example from an index out of range, gives null instead of
            // throwing.
            IntPtr pSig = PdfSecureGetSignature(this.handle, index);
            if (pSig == IntPtr.Zero)
            {
                return null;
            }
            // The returned Signature wraps the native pointer through its internal constructor.
            return new Signature(pSig);
        }

        /// <summary>
        /// Perform actual signing of a prepared signature.
        /// </summary>
        /// <param name="signature">Prepared signature object to use</param>
        /// <returns>Whether signing was successful</returns>
        public Boolean SignPreparedSignature(Signature signature)
        {
            return PdfSecureSignPreparedSignature(this.handle, signature.handle);
        }

        /// <summary>
        /// Validate a signature of a PDF document.
        /// </summary>
        /// <param name="signature">Signature object to use</param>
        /// <returns>Whether validation was successful</returns>
        public Boolean ValidateSignature(Signature signature)
        {
            return PdfSecureValidateSignature(this.handle, signature.handle);
        }

        /// <summary>
        /// Get number of revisions in document history including last save.
        /// </summary>
        /// <returns>Returns ≥ 0 on success, -1 on fault</returns>
        [Obsolete("Deprecated in Version 4.7, replaced by property RevisionCount.")]
        public Int16 GetRevisionCount()
        {
            // The native Int32 count is narrowed to Int16, so a count above 32767 wraps; -1 still
            // comes through as -1.
            return (Int16)PdfSecureGetRevisionCount(this.handle);
        }

        /// <summary>
        /// Get number of revisions in document history including last save.
        /// </summary>
        /// <returns>Returns ≥ 0 on success, -1 on fault</returns>
        public Int16 RevisionCount
        {
            get
            {
                // Same Int16 narrowing as GetRevisionCount.
                return (Int16)PdfSecureGetRevisionCount(this.handle);
            }
        }

        /// <summary>
        /// Get revision from document history.
        /// </summary>
        /// <param name="iRevision">Index of the revision (0 .. RevisionCount - 1) (see API reference for details on their order)</param>
        /// <returns>Returns the bytes of the revision, or null on error</returns>
        public byte[] GetRevision(Int16 iRevision)
        {
            // Two-call size probe: the first call passes a null buffer so the native side reports
            // only the byte count; the second call fills a buffer of exactly that size. Changing
            // either call's arguments breaks the pairing.
            UIntPtr bytesNeeded = new UIntPtr(0);
            bytesNeeded = PdfSecureGetRevision(this.handle, iRevision, System.IntPtr.Zero, bytesNeeded);
            // A zero size is treated as failure, so an empty revision can never be returned as an
            // empty array; callers get null instead.
            if (bytesNeeded.ToUInt64() == 0)
            {
                // error
                return null;
            }
            // alloc buffer
            byte[] bytes = new byte[bytesNeeded.ToUInt64()];
            // pin it down, we could use unsafe or fixed kw for that but this is easier
            GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);

            // get the revision bytes this time
            bytesNeeded = PdfSecureGetRevision(this.handle, iRevision, pin.AddrOfPinnedObject(), bytesNeeded);
            // we are done, release pin
            pin.Free();
            return bytes;
        }

        // metadata

        /// <summary>
        /// Get metadata stream.
        /// </summary>
        /// <return>Returns the bytes of the metadata stream, or null if there is none</return>
        public byte[] GetMetadata()
        {
            IntPtr ptr = PdfSecureGetMetadata(this.handle);
            if (ptr == IntPtr.Zero)
                return null;
            // Same descriptor-and-copy pattern as GetPdf; a missing metadata stream and an empty
            // one both come back as null.
            Talvodor.Pdf.PDFByteArray pdfByteArray = (Talvodor.Pdf.PDFByteArray)Marshal.PtrToStructure(ptr, typeof(Talvodor.Pdf.PDFByteArray));
            if (pdfByteArray.data == IntPtr.Zero || pdfByteArray.size == 0)
                return null;
            byte[] pdfBytes = new byte[pdfByteArray.size];
            // The size is narrowed to Int32 here too.
            Marshal.Copy(pdfByteArray.data, pdfBytes, 0, (Int32)pdfByteArray.size);
            return pdfBytes;
        }

        /// <summary>
        /// Set metadata stream.
        /// </summary>
        /// <param name="srcFileName">Source file name</param>
        public Boolean SetMetadata(string srcFileName)
        {
            return PdfSecureSetMetadataW(this.handle, srcFileName);
        }

        // stream
       
        /// <summary>
        /// Set metadata stream.
        /// </summary>
        /// <param name="stream">Stream object</param>
        public Boolean SetMetadataStream(Stream stream)
        {
            // The descriptor wraps the managed stream and is passed by ref; the native side works
            // with it only during the call, so the stream must stay readable until this method
            // returns.
            Talvodor.Pdf.TPDFStreamDescriptor sd = new Talvodor.Pdf.TPDFStreamDescriptor(stream);

            return PdfSecureSetMetadataStream(this.handle, ref sd);
        }

        /// <summary>
        /// Set/get no cache operation flag of clsPDFDoc.
        /// </summary>
        public Boolean NoCache
        {
            get
            {
                return PdfSecureGetNoCache(this.handle);
            }
            set
            {
                PdfSecureSetNoCache(this.handle, value);
            }
        }


        /// <summary>
        /// Append stamps of a stamp document to a PDF document.
        /// </summary>
        /// <param name="fileName">Name of stamps file</param>
        public Boolean AddStamps(string fileName)
        {
            return PdfSecureAddStampsW(this.handle, fileName);
        }

        /// <summary>
        /// Append stamps of a stamp document from memory in a PDF document.
        /// </summary>
        /// <param name="memBlock">Memory block containing the Stamps image</param>
        public Boolean AddStampsMem(byte[] memBlock)
        {
            // Same pinning pattern: a null block throws here, the length is held in 32 bits, and
            // the pin lasts only for the duration of the native call.
            UIntPtr length = new UIntPtr((UInt32)memBlock.GetLongLength(0));
            GCHandle pin = GCHandle.Alloc(memBlock, GCHandleType.Pinned);
            bool bRet = PdfSecureAddStampsMem(this.handle, pin.AddrOfPinnedObject(), length);
            pin.Free();

            return bRet;
        }

        /// <summary>
        /// Set/get force encryption flag of clsPDFDoc.
        /// </summary>
        public Boolean ForceEncryption
        {
            get
            {
                return PdfSecureGetForceEncryption(this.handle);
            }
            set
            {
                PdfSecureSetForceEncryption(this.handle, value);
            }
        }

        /// <summary>
        /// Set/get force signature flag of clsPDFDoc.
        /// </summary>
        public Boolean ForceSignature
        {
            get
            {
                return PdfSecureGetForceSignature(this.handle);
            }
            set
            {
                PdfSecureSetForceSignature(this.handle, value);
            }
        }

        /// <summary>
        /// Set/get linearize flag of clsPdfDoc.
        /// </summary>
        public Boolean Linearize
        {
            get
            {
                return PdfSecureGetLinearize(this.handle);
            }
            set
            {
                PdfSecureSetLinearize(this.handle, value);
            }
        }


    }
}
