// Stand-in for SimpleJSON: JSON.Parse gives a JSONNode over Newtonsoft.Json's JToken.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(Read(aJSON));

        internal static JToken Read(string json) =>
            JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double });
    }

    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token) => this.token = token;

        public JSONNode this[string aKey] => new JSONNode(token is JObject o ? o[aKey] : null);
        public JSONNode this[int aIndex] => new JSONNode(token is JArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null);
        public int Count => token is JContainer c ? c.Count : 0;
        public bool IsArray => token is JArray;
        public double AsDouble => double.TryParse(this, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public float AsFloat => (float)AsDouble;
        public int AsInt => (int)AsDouble;

        /// <summary>
        /// A null node throws here, whereas SimpleJSON's conversion gives null for a null node.
        /// </summary>
        public static implicit operator string(JSONNode d) => d.token is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : null;
    }
}
