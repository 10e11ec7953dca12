using System;
using System.Runtime.Serialization;

namespace SimpleInjector
{
    /// <summary>
    /// An <see cref="ActivationException"/> is thrown during the resolving of registered types when the resolving fails.
    /// </summary>
    [Serializable]
    internal class ActivationException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="ActivationException"/> class.</summary>
        public ActivationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationException"/> class with
        /// a specified error message.
        /// </summary>
        /// <param name="message">Message that describes the current exception.</param>
        public ActivationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationException"/> class with
        /// a specified error message and with a reference to the inner exception that was
        /// the root cause of the activation failure (if any).
        /// </summary>
        /// <param name="message">Message that describes the current exception.</param>
        /// <param name="innerException">
        /// The inner exception.
        /// </param>
        public ActivationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected ActivationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
