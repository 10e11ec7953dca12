using System;

namespace Talvodor.PdfSecure
{
    /// <summary>
    /// A signature of the native engine: Secure passes its handle to the engine, and wraps the
    /// engine's own signature pointers when it returns them.
    /// </summary>
    public class Signature
    {
        internal IntPtr handle;

        internal Signature(IntPtr handle)
        {
            this.handle = handle;
        }
    }
}
