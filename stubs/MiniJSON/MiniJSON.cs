// Stand-in for Facebook.MiniJSON: Json.Deserialize gives Dictionary<string, object>, List<object> and primitives, parsed by Newtonsoft.Json.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) => json == null ? null : Plain(SimpleJSON.JSON.Read(json));

        static object Plain(JToken t) => t switch
        {
            JObject o => o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value)),
            JArray a => a.Select(Plain).ToList(),
            JValue v => v.Value,
            _ => null
        };
    }
}
