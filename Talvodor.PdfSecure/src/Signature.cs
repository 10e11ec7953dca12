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

        /// <summary>
        /// A new signature for the engine to add: it takes the signing material from the session
        /// properties.
        /// </summary>
        public Signature() : this(IntPtr.Zero)
        {
        }

        internal Signature(IntPtr handle)
        {
            this.handle = handle;
        }
    }
}
