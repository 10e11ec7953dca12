using System.Collections.Generic;

namespace Jobs.Jobs
{
    /// <summary>
    /// The key/value pairs found in a document's user tokens; the first value of a key is kept.
    /// </summary>
    public class UserToken
    {
        public Dictionary<string, string> KeyValueDict { get; } = new Dictionary<string, string>();

        public void AddKeyValuePair(string key, string value)
        {
            KeyValueDict[key] = value;
        }
    }

    /// <summary>
    /// The result of parsing: the cleaned copy, its page count, the file with the pages after a
    /// split token (or null) and the tokens found.
    /// </summary>
    public class ParsedFile
    {
        public ParsedFile(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }

        public int NumberOfPages { get; set; }

        public string SplitDocument { get; set; }

        public UserToken UserToken { get; } = new UserToken();
    }
}
