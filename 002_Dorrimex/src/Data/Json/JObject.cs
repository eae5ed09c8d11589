/*
 * A light view over parsed JSON: a node can be read as an object (by key), as an array (by index)
 * or as its plain value, and ToString gives its JSON text back. The parsing itself is
 * Newtonsoft.Json's.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dorrimex.Data.Json
{
    public class JNode
    {
        internal JNode(JToken token)
        {
            Token = token;
        }

        internal JToken Token { get; private set; }

        public JObject AsObject()
        {
            return new JObject((Newtonsoft.Json.Linq.JObject)Token);
        }

        public JArray AsArray()
        {
            return new JArray((Newtonsoft.Json.Linq.JArray)Token);
        }

        /// <summary>
        /// The plain value: a string, long, double or bool, or null.
        /// </summary>
        public object AsValue()
        {
            return ((JValue)Token).Value;
        }

        public override string ToString()
        {
            return Token.ToString(Formatting.None);
        }
    }

    public class JObject : JNode
    {
        internal JObject(Newtonsoft.Json.Linq.JObject token) : base(token)
        {
        }

        /// <summary>
        /// Parses text holding a JSON object; text that does not parse gives null.
        /// </summary>
        public static JObject OptParse(string text)
        {
            try
            {
                return new JObject(Newtonsoft.Json.Linq.JObject.Parse(text));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        public JNode this[string key]
        {
            get { return new JNode(Token[key]); }
        }
    }

    public class JArray : JNode
    {
        internal JArray(Newtonsoft.Json.Linq.JArray token) : base(token)
        {
        }

        public int Count
        {
            get { return ((Newtonsoft.Json.Linq.JArray)Token).Count; }
        }

        public JNode this[int index]
        {
            get { return new JNode(Token[index]); }
        }
    }
}
