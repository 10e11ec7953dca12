/*
 * Reads and writes the key/value pairs of Data as an xml file, with one Value element per key in
 * Data's ordinal key order.
 */
using System.Xml;

namespace taldario.DataStorage.Storage
{
    /// <summary>
    /// An xml file with one element a key: &lt;Value Key="..."&gt;text&lt;/Value&gt; under &lt;Data&gt;.
    /// </summary>
    public class XmlStorage : IStorage
    {
        public Data Data { get; set; }

        public void ReadData(string path)
        {
            // With no XmlResolver, no DTD or external entity is fetched. Whitespace is preserved,
            // so values keep their leading and trailing spaces.
            var document = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            document.Load(path);
            foreach (XmlElement element in document.SelectNodes("/Data/Value"))
            {
                Data.SetValue(element.GetAttribute("Key"), element.InnerText);
            }
        }

        public void WriteData(string path)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("Data");
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            document.AppendChild(root);
            foreach (var pair in Data.Values)
            {
                XmlElement element = document.CreateElement("Value");
                element.SetAttribute("Key", pair.Key);
                // An empty value becomes an empty element, whose InnerText reads back as an empty
                // string, so the pair survives a round trip.
                if (pair.Value.Length > 0)
                    element.InnerText = pair.Value;
                root.AppendChild(element);
            }
            document.Save(path);
        }
    }
}
