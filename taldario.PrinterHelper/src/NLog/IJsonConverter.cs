using System.Text;

namespace NLog
{
    /// <summary>
    /// A type with a simple JSON serializer native to NLog
    /// </summary>
    /// <remarks>
    /// This interface allows external packages to provide their own JSON serializer
    /// </remarks>
    internal interface IJsonConverter
    {
        /// <summary>
        /// Attempts to perform a JSON serialization of the given <paramref name="value"/>
        /// </summary>
        /// <param name="value">Object to be serialized</param>
        /// <param name="builder">Output destination</param>
        bool SerializeObject(object value, StringBuilder builder);
    }
}
