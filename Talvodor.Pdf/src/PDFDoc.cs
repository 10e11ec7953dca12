using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace Talvodor.Pdf
{

  #region PDF Core type enums
  /// <summary>
  /// The PDFOrientation enum specifies the orientation of the pages.
  /// </summary>
  public enum PDFOrientation
  {
    /// <summary>
    /// eOrientationUndef Orientation is undefined
    /// </summary>
    eOrientationUndef = 0,

    /// <summary>
    /// eOrientationTopLeft row 0 top, col 0 lhs
    /// </summary>
    eOrientationTopLeft = 1,

    /// <summary>
    /// eOrientationTopRight row 0 top, col 0 rhs
    /// </summary>
    eOrientationTopRight = 2,

    /// <summary>
    /// eOrientationBottomRight row 0 bottom, col 0 rhs
    /// </summary>
    eOrientationBottomRight = 3,

    /// <summary>
    /// eOrientationBottomLeft row 0 bottom, col 0 lhs
    /// </summary>
    eOrientationBottomLeft = 4,

    /// <summary>
    /// eOrientationLeftTop row 0 lhs, col 0 top
    /// </summary>
    eOrientationLeftTop = 5,

    /// <summary>
    /// eOrientationRightTop row 0 rhs, col 0 top
    /// </summary>
    eOrientationRightTop = 6,

    /// <summary>
    /// eOrientationRightBottom row 0 rhs, col 0 bottom
    /// </summary>
    eOrientationRightBottom = 7,

    /// <summary>
    /// eOrientationLeftBottom row 0 lhs, col 0 bottom
    /// </summary>
    eOrientationLeftBottom = 8
  };

  #endregion PDF Core type enums

  #region PDF Profile

  /// <summary>
  /// Compiling PDF Web Optimizer with pre-defined optimization profiles
  /// The profiles are identified using the enumeration PDFOptimizationProfile.
  /// </summary>
  public enum PDFOptimizationProfile
  {
    /// <summary>
    /// Use default parameters.
    /// </summary>
    eOptimizationProfileDefault = 0,

    /// <summary>
    /// Use optimization profile for screen (large images are recompressed with stronger lossy compression than default setting in order to reduce file size).
    /// </summary>
    eOptimizationProfileWeb = 1,

    /// <summary>
    /// Use optimization profile for printing (used for printing: images with x-resolution above 300 dpi are downsampled to 300 dpi., target resolution of large images = 150dpi).
    /// </summary>
    eOptimizationProfilePrint = 2,

    /// <summary>
    /// All images are compressed with highest possible compression setting and downsampled to 72 dpi. This profile aims for minimum output file size.
    /// </summary>
    eOptimizationProfileMax = 3,

    /// <summary>
    /// Use optimization profile for mixed raster content (images with x-resolution above 150 dpi are downsampled to 150 dpi.,target resolution of large images = 100dpi, sets upper limit for x-resolution of all images to 300dpi.)
    /// </summary>
    eOptimizationProfileMRC = 4
  };

  #endregion PDF Profile

  #region PD Font Type flags

  /// <summary>
  /// The PDFFontType flags specify the format of a PDF font. The enumeration values can be combined with bitwise OR.
  /// </summary>
  [System.Flags]
  public enum PDFFontType
  {
    /// <summary>
    /// A PDF font of Type 1 (https://en.wikipedia.org/wiki/Type_1_font)
    /// </summary>
    eFontType1 = (1 << 0),

    /// <summary>
    /// A PDF font of OpenType/TrueType (https://en.wikipedia.org/wiki/TrueType)
    /// </summary>
    eFontTrueType = (1 << 1),

    /// <summary>
    /// A PDF font of OpenType/CFF (https://en.wikipedia.org/wiki/Compact_Font_Format)
    /// </summary>
    eFontCFF = (1 << 2),

    /// <summary>
    /// A PDF font of PostScript Type 3 (https://en.wikipedia.org/wiki/Adobe_Type_1_Font_Format)
    /// </summary>
    eFontType3 = (1 << 3)
  };

  #endregion PDF Font Type flags

  #region PDFDoc support types

  /// <summary>
  /// The PDFFloatArray structure is used to transfer arrays of floating point numbers.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct PDFFloatArray
  {
    /// <summary>
    /// Pointer to the float array.
    /// </summary>
    public IntPtr data;

    /// <summary>
    /// Number of entries in the float array.
    /// </summary>
    public uint size;
  };
  #endregion PDFDoc support types

  #region PDFDoc callbacks
  /// <summary>
  /// Native code calls these delegates through StdCall function pointers. Every delegate instance
  /// handed to native code must stay referenced on the managed side for as long as native code may
  /// call it, or the garbage collector can reclaim it and leave a dangling callback.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  public delegate uint __GetLength(IntPtr handle);

  /// <summary>
  /// Copies at most bufferSize bytes into the unmanaged buffer and returns the number of bytes
  /// actually written. The buffer is raw memory, so writing past bufferSize corrupts native state.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  public delegate uint __Read(IntPtr handle, IntPtr buffer, uint bufferSize);

  /// <summary>
  /// Called once native code is done with the handle. After this call the handle must not be used
  /// by any other callback.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  public delegate void __Release(IntPtr handle);

  /// <summary>
  /// The position is a 64-bit absolute offset, so streams larger than 4 GB can be addressed even
  /// though the read and write counts are 32-bit.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  public delegate int __Seek(IntPtr handle, long position);

  /// <summary>
  /// Returns the current 64-bit offset, which matches the range of the position passed to __Seek.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  public delegate long __Tell(IntPtr handle);

  /// <summary>
  /// SizeParamIndex = 2 makes the marshaller size the managed array from bufferSize. If bufferSize
  /// is 0, an empty array arrives. The return value is the count of bytes consumed.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.StdCall)]
  public delegate uint __Write(IntPtr handle, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);
  #endregion PDFDoc callbacks
}

#pragma warning restore 1591
