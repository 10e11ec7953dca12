using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Talvodor.Pdf
{
    /// <summary>
    /// Rectangle in PDF coordinates (bottom up) defined by lower left and upper right corner. Units are given in 1/72 inch.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct PDFRect
    {
        public PDFRect(float _lowerLeftX, float _lowerLeftY, float _upperRightX, float _upperRightY)
        {
            lowerLeftX = _lowerLeftX;
            lowerLeftY = _lowerLeftY;
            upperRightX = _upperRightX;
            upperRightY = _upperRightY;
        }

        /**
   * Determine if two rectangles are not equal.
   *
   * @param rect1 - [in] rectangle to compare
   * @param rect2 - [in] rectangle to compare
   * @return true in the case of inequality
   */
        public static bool operator !=(PDFRect rect1, PDFRect rect2)
        {
            return (rect1.lowerLeftX != rect2.lowerLeftX) ||
                    (rect1.lowerLeftY != rect2.lowerLeftY) ||
                        (rect1.upperRightX != rect2.upperRightX) ||
                            (rect1.upperRightY != rect2.upperRightY);
        }

        /**
         * Determine if two rectangles are equal.
         *
         * @param rect1 - [in] rectangle to compare
         * @param rect2 - [in] rectangle to compare
         * @return true in the case of equality
         */
        public static bool operator ==(PDFRect rect1, PDFRect rect2)
        {
            return (rect1.lowerLeftX == rect2.lowerLeftX) &&
                    (rect1.lowerLeftY == rect2.lowerLeftY) &&
                        (rect1.upperRightX == rect2.upperRightX) &&
                            (rect1.upperRightY == rect2.upperRightY);
        }

        /**
         * Determine if two rectangles are equal.
         *
         * @param obj - [in] object to compare
         * @return true in the case of equality
         */
        public override bool Equals(object obj) { return obj is PDFRect && (PDFRect)obj == this; }

        public override int GetHashCode()
        {
            // Equal rectangles produce equal hashes because == compares the same four fields.
            // Swapped coordinates collide, since XOR ignores order.
            return lowerLeftX.GetHashCode() ^ lowerLeftY.GetHashCode() ^ upperRightX.GetHashCode() ^ upperRightY.GetHashCode();
        }

        public float lowerLeftX;
        public float lowerLeftY;
        public float upperRightX;
        public float upperRightY;

        /// <summary>
        /// A sentinel with every coordinate at float.MaxValue. Test for it with ==, which compares
        /// all four fields exactly.
        /// </summary>
        public static readonly PDFRect None = new PDFRect(float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue);
    }

    /// <summary>
    /// The layout must match the native date struct: seven 16-bit fields in this order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct PDFDate
    {
        public PDFDate(Int16 _iYear, Int16 _iMonth, Int16 _iDay, Int16 _iHour, Int16 _iMinute, Int16 _iSecond, Int16 _iUtcOffset)
        {
            iYear = _iYear;
            iMonth = _iMonth;
            iDay = _iDay;
            iHour = _iHour;
            iMinute = _iMinute;
            iSecond = _iSecond;
            iUtcOffset = _iUtcOffset;
        }

        /// <summary>
        /// Determine if two dates are not equal.
        /// </summary>
        /// <param name="date1">[in] date to compare</param>
        /// <param name="date2">[in] date to compare</param>
        /// <returns>True in the case of inequality</returns>
        public static bool operator !=(PDFDate date1, PDFDate date2)
        {
            return (date1.iYear != date2.iYear) ||
                    (date1.iMonth != date2.iMonth) ||
                        (date1.iDay != date2.iDay) ||
                            (date1.iHour != date2.iHour) ||
                                (date1.iMinute != date2.iMinute) ||
                                    (date1.iSecond != date2.iSecond) ||
                                        (date1.iUtcOffset != date2.iUtcOffset);
        }

        /// <summary>
        /// Determine if two dates are equal.
        /// </summary>
        /// <param name="date1">[in] date to compare</param>
        /// <param name="date2">[in] date to compare</param>
        /// <returns>True in the case of equality</returns>
        public static bool operator ==(PDFDate date1, PDFDate date2)
        {
            return (date1.iYear == date2.iYear) &&
                    (date1.iMonth == date2.iMonth) &&
                        (date1.iDay == date2.iDay) &&
                            (date1.iHour == date2.iHour) &&
                                (date1.iMinute == date2.iMinute) &&
                                    (date1.iSecond == date2.iSecond) &&
                                        (date1.iUtcOffset == date2.iUtcOffset);
        }

        /// <summary>
        /// Determine if two dates are equal.
        /// </summary>
        /// <param name="obj">[in] object to compare</param>
        /// <returns>True in the case of equality</returns>
        public override bool Equals(object obj) { return obj is PDFDate && (PDFDate)obj == this; }

        public override int GetHashCode()
        {
            // Addition binds tighter than XOR, so this computes (year + (month << 16)) ^ (day +
            // (hour << 16)) ^ (minute + (second << 16)) ^ offset. For example, year 2020 and month
            // 5 give 2020 + 327680 = 329700 for the first term.
            return iYear + (iMonth << 16) ^ iDay + (iHour << 16) ^ iMinute + (iSecond << 16) ^ iUtcOffset;
        }

        public Int16 iYear;
        public Int16 iMonth;
        public Int16 iDay;
        public Int16 iHour;
        public Int16 iMinute;
        public Int16 iSecond;
        public Int16 iUtcOffset;

        /// <summary>
        /// An all-zero sentinel. A date whose seven fields are all zero compares equal to it.
        /// </summary>
        public static readonly PDFDate None = new PDFDate(0, 0, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// The field order and packing must match the native descriptor, because the engine reads the
    /// callbacks and the handle by position.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TPDFStreamDescriptor
    {
        /// <summary>
        /// This wraps the stream in a new StreamAdapter. The descriptor's handle then owns that
        /// adapter until pfRelease runs.
        /// </summary>
        public TPDFStreamDescriptor(Stream stream) : this(new StreamAdapter(stream)) { }

        public TPDFStreamDescriptor(StreamAdapter streamAdapter)
        {
            pfGetLength = streamAdapter.GetLengthDelegate;
            pfSeek = streamAdapter.SeekDelegate;
            pfTell = streamAdapter.TellDelegate;
            pfRead = streamAdapter.ReadDelegate;
            pfWrite = streamAdapter.WriteDelegate;
            pfRelease = streamAdapter.ReleaseDelegate;
            // The pinned-free GCHandle keeps the adapter, and with it the six delegates, reachable
            // while native code holds their function pointers. It is freed only when the engine
            // calls pfRelease with this handle.
            m_handle = GCHandle.ToIntPtr(GCHandle.Alloc(streamAdapter));
        }

        /// <summary>
        /// Callback to obtain the total length of the input byte stream in bytes
        /// </summary>
        private __GetLength pfGetLength;

        /// <summary>
        /// Callback to set the read/write position of the stream.
        /// </summary>
        private __Seek pfSeek;

        /// <summary>
        /// Callback to get the current read/write position of the stream. Returns -1 on failure.
        /// </summary>
        private __Tell pfTell;

        /// <summary>
        /// Callback to read a number of bytes from the stream
        /// </summary>
        private __Read pfRead;

        /// <summary>
        /// Callback to write a number of bytes to the stream
        /// </summary>
        private __Write pfWrite;

        /// <summary>
        /// Callback to release internally allocated bytes
        /// </summary>
        private __Release pfRelease;

        /// <summary>
        /// User provided handle passed as first parameter to all callbacks.
        /// The m_handle variable contains the handle to the StreamAdapter object.
        /// </summary>
        private IntPtr m_handle;
    }

    public class StreamAdapter
    {
        public StreamAdapter(Stream stream)
        {
            m_stream = stream;
            // Each delegate is created once and kept in a field. Native code holds function
            // pointers derived from them, and a collected delegate would leave those pointers
            // dangling.
            m_getLength = new __GetLength(GetLength);
            m_seek = new __Seek(Seek);
            m_tell = new __Tell(Tell);
            m_read = new __Read(Read);
            m_write = new __Write(Write);
            m_release = new __Release(Release);
        }

        public UInt32 GetLength(IntPtr handle)
        {
            try
            {
                // This returns 0 when the length is unavailable. The value is narrowed to 32 bits,
                // so a stream of 5,000,000,000 bytes does not report its true length.
                return (UInt32)m_stream.Length;
            }
            catch
            {
                return 0;
            }
        }

        public Int32 Seek(IntPtr handle, Int64 position)
        {
            try
            {
                // The engine always passes an absolute position, so the origin is always the start
                // of the stream.
                m_stream.Seek(position, SeekOrigin.Begin);
                // The return value is 1 on success and 0 on any exception; the engine sees no
                // other values.
                return 1;
            }
            catch
            {
                return 0;
            }
        }

        public Int64 Tell(IntPtr handle)
        {
            try
            {
                // The return value is -1 when the stream cannot report its position, for example
                // when it is not seekable.
                return m_stream.Position;
            }
            catch
            {
                return -1;
            }
        }

        public UInt32 Read(IntPtr handle, IntPtr buffer, UInt32 bufferSize)
        {
            try
            {
                // A managed temporary is needed because Stream.Read cannot write into an IntPtr.
                // This allocates bufferSize bytes on every call.
                var readBuffer = new Byte[bufferSize];
                // A short read returns fewer bytes than bufferSize, and only that many are copied
                // to the native buffer. Zero means end of stream, or that an exception was
                // swallowed.
                var read = m_stream.Read(readBuffer, 0, (int)bufferSize);
                Marshal.Copy(readBuffer, 0, buffer, read);
                return (UInt32)read;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The marshaller builds a managed copy of bufferSize bytes from the native pointer, using
        /// parameter index 2 as the length.
        /// </summary>
        public UInt32 Write(IntPtr handle,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]
            Byte[] buffer,
            UInt32 bufferSize)
        {
            try
            {
                m_stream.Write(buffer, 0, (int)bufferSize);
                // Stream.Write either writes everything or throws, so on success the full size is
                // reported.
                return bufferSize;
            }
            catch
            {
                // Returning 0 tells the engine that nothing was written, even if part of the
                // buffer reached the stream before the exception.
                return 0;
            }
        }

        public void Release(IntPtr handle)
        {
            // This frees the handle allocated in the TPDFStreamDescriptor constructor. After this
            // call the adapter and its delegates may be collected, so no callback may run
            // afterwards, and a second call for the same handle is not allowed.
            GCHandle.FromIntPtr(handle).Free();
        }

        public __GetLength GetLengthDelegate { get { return m_getLength; } }
        public __Seek SeekDelegate { get { return m_seek; } }
        public __Tell TellDelegate { get { return m_tell; } }
        public __Read ReadDelegate { get { return m_read; } }
        public __Write WriteDelegate { get { return m_write; } }
        public __Release ReleaseDelegate { get { return m_release; } }

        private Stream m_stream;

        private __GetLength m_getLength;

        private __Seek m_seek;
        
        private __Tell m_tell;

        private __Read m_read;

        private __Write m_write;
        
        private __Release m_release;
    }

    [Flags]
    public enum PDFAnalysisOption : Int32
    {
        eAnalyzeObjects = 0x01,
        eAnalyzePageTree = 0x02,
        eAnalyzeContentStreams = 0x04,
    }

    public enum PDFAnnotationFlag : Int32
    {
        eAnnotInvisible = 0x001,
        eAnnotHidden = 0x002,
        eAnnotPrint = 0x004,
        eAnnotNoZoom = 0x008,
        eAnnotNoRotate = 0x010,
        eAnnotNoView = 0x020,
        eAnnotReadOnly = 0x040,
        eAnnotLocked = 0x080,
        eAnnotToggleNoView = 0x100,
    }

    /// <summary>
    /// The data pointer refers to memory that the managed side does not own. The size field gives
    /// its length in bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct PDFByteArray
    {
        public IntPtr data;
        public UInt32 size;
    }

    public enum PDFColorConversion : Int32
    {
        eConvNone = 0,
        eConvRGB = 1,
        eConvCMYK = 2,
        eConvGray = 3,
    }

    public enum PDFColorSpace : Int32
    {
        eColorGray = 0,
        eColorGrayA = 1,
        eColorRGB = 2,
        eColorRGBA = 3,
        eColorCMYK = 4,
        eColorYCbCr = 5,
        eColorYCbCrK = 6,
        eColorPalette = 7,
        eColorLAB = 8,
        eColorCMYK_Konly = 9,
        eColorCMYKA = 10,
        eColorOther = 11,
    }

    public enum PDFCompliance : Int32
    {
        /// <summary>
        /// The high bits hold the base PDF version, for example 0x1400 for 1.4. The PDF/A levels
        /// reuse their base version and add a low-nibble level.
        /// </summary>
        ePDFUnk = 0x000,
        ePDF10 = 0x1000,
        ePDF11 = 0x1100,
        ePDF12 = 0x1200,
        ePDF13 = 0x1300,
        ePDF14 = 0x1400,
        ePDF15 = 0x1500,
        ePDF16 = 0x1600,
        ePDF17 = 0x1700,

        /// <summary>
        /// PDF/A-1 builds on PDF 1.4, so it shares the 0x14 prefix.
        /// </summary>
        ePDFA1b = 0x1401,
        ePDFA1a = 0x1402,

        /// <summary>
        /// PDF/A-2 and PDF/A-3 build on PDF 1.7. PDF/A-3 is told apart by the 0x10 bit.
        /// </summary>
        ePDFA2b = 0x1701,
        ePDFA2u = 0x1702,
        ePDFA2a = 0x1703,

        ePDFA3b = 0x1711,
        ePDFA3u = 0x1712,
        ePDFA3a = 0x1713,
    }

    [Flags]
    public enum PDFComprAttempt : Int32
    {
        /// <summary>
        /// Zero means no attempt bits are set. Combine the other values with bitwise OR.
        /// </summary>
        eComprAttemptNone = 0x000,
        eComprAttemptRaw = 0x001,
        eComprAttemptJPEG = 0x002,
        eComprAttemptFlate = 0x004,
        eComprAttemptLZW = 0x008,
        eComprAttemptGroup3 = 0x010,
        eComprAttemptGroup3_2D = 0x020,
        eComprAttemptGroup4 = 0x040,
        eComprAttemptJBIG2 = 0x080,
        eComprAttemptJPEG2000 = 0x100,
        eComprAttemptMRC = 0x200,
        eComprAttemptSource = 0x400,
    }

    public enum PDFCompression : Int32
    {
        eComprRaw = 0,
        eComprJPEG = 1,
        eComprFlate = 2,
        eComprLZW = 3,
        eComprGroup3 = 4,
        eComprGroup3_2D = 5,
        eComprGroup4 = 6,
        eComprJBIG2 = 7,
        eComprJPEG2000 = 8,
        eComprTIFFJPEG = 9,
        eComprUnknown = 10,
        eComprDefault = 11,
    }

    /// <summary>
    /// The underlying type is unsigned to match the native category mask.
    /// </summary>
    [Flags]
    public enum PDFConformanceCategory : UInt32
    {
        eConfFormat = 0x00001,
        eConfPDF = 0x00002,
        eConfEncrypt = 0x00004,
        eConfColor = 0x00008,
        eConfRendering = 0x00010,
        eConfAlternate = 0x00020,
        eConfPostScript = 0x00040,
        eConfExternal = 0x00080,
        eConfFont = 0x00100,
        eConfUnicode = 0x00200,
        eConfTransp = 0x00400,
        eConfAnnot = 0x00800,
        eConfMultimedia = 0x01000,
        eConfPrint = 0x02000,
        eConfAppearance = 0x04000,
        eConfAction = 0x08000,
        eConfMetaData = 0x10000,
        eConfStructure = 0x20000,
        eConfOptional = 0x40000,
    }

    public enum PDFContentObject : Int32
    {
        eNone = 0,
        eText = 1,
        eImage = 2,
        ePath = 3,
        eSave = 4,
        eRestore = 5,
        eBeginOCM = 6,
        eEndOCM = 7,
    }

    [Flags]
    public enum PDFConversionError : Int32
    {
        /// <summary>
        /// Zero means success. Any other value is an OR of the bits below, so test each one
        /// individually.
        /// </summary>
        ePDFConversionErrorNone = 0x0,                  ///< no error
        ePDFConversionErrorVisualDiff = 0x04,           ///< conversion introduced notable visual differences
        ePDFConversionErrorColorants = 0x08,            ///< some spot-colors had to be converted because no spot-color was supported
        ePDFConversionErrorOCGRemoved = 0x10,           ///< Optional Content that was not in the default state had to be removed
        ePDFConversionErrorTranspRemoved = 0x20,        ///< transparency information ignored in conversion
        ePDFConversionErrorEFRemoved = 0x40,            ///< embedded files must be corrected
        ePDFConversionErrorXMPRemoved = 0x80,           ///< XMP metadata must be corrected
        ePDFConversionErrorDocSigned = 0x200,           ///< converted document's signature invalid
        ePDFConversionErrorCorrupt = 0x1000,            ///< converted document is corrupt
        ePDFConversionErrorFontSubst = 0x4000,          ///< rendering had to substitute missing fonts
        ePDFConversionErrorActionRemoved = 0x8000       ///< executable actions removed
    };

    [Flags]
    public enum PDFCopyOptions : Int32
    {
        ePdfCopyLinks = 0x0001,
        ePdfCopyAnnotations = 0x0002,
        ePdfCopyFormFields = 0x0004,
        ePdfCopyOutlines = 0x0008,
        ePdfCopyLogicalStructure = 0x0010,
        ePdfCopyNamedDestinations = 0x0020,
        ePdfFlattenAnnotations = 0x0040,
        ePdfFlattenFormFields = 0x0080,
        ePdfFlattenSignatures = 0x0100,
        ePdfOptimizeResources = 0x0200,
        ePdfCopyAssociatedFiles = 0x0400,
        ePdfMergeOCGs = 0x0800,
        ePdfSeparateAcroForms = 0x1000,
    }

    public enum PDFDestMode : Int32
    {
        eDestModeXYZ = 0,
        eDestModeFit = 1,
        eDestModeFitH = 2,
        eDestModeFitV = 3,
        eDestModeFitR = 4,
        eDestModeFitB = 5,
        eDestModeFitBH = 6,
        eDestModeFitBV = 7,
    }

    [Flags]
    public enum PDFDiagnosis : Int32
    {
        eDiagnosisOpen = 0x01,
        eDiagnosisObjects = 0x02,
        eDiagnosisPages = 0x04,
    }
}
