namespace Talvodor.Pdf
{
  /// <summary>
  /// Types of PDF Objects.
  /// </summary>
  public enum PDFObjectType
  {
    /// <summary>
    /// PDF Null Object.
    /// </summary>
    eNull = 0,

    /// <summary>
    /// PDF Boolean Object.
    /// </summary>
    eTypeBoolean = 1,

    /// <summary>
    /// PDF Integer Object.
    /// </summary>
    eTypeInteger = 2,

    /// <summary>
    /// PDF Real Object.
    /// </summary>
    eTypeReal = 3,

    /// <summary>
    /// PDF String Object.
    /// </summary>
    eTypeString = 4,

    /// <summary>
    /// PDF Name Object.
    /// </summary>
    eTypeName = 5,

    /// <summary>
    /// PDF Array Object.
    /// </summary>
    eTypeArray = 6,

    /// <summary>
    /// PDF Dictionary Object.
    /// </summary>
    eTypeDictionary = 7,

    /// <summary>
    /// PDF Stream Object.
    /// </summary>
    eTypeStream = 8,

    /// <summary>
    /// PDF Indirect Object.
    /// </summary>
    eTypeIndirect = 9
  };
}
