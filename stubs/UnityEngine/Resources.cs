// Stand-in for Unity's Resources: registered prefabs, ScriptableObjects read from Resources/<path>.json, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new AssetConverter() } });

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject))
            {
                return Engine.prefabs.GetValueOrDefault(path);
            }
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object asset))
            {
                return asset;
            }
            // For a type that is not a ScriptableObject, such as Sprite, any path gives a new
            // blank object; Unity returns null when no asset is at the path.
            asset = (Object)Activator.CreateInstance(type);
            asset.name = path;
            if (asset is ScriptableObject)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                using (var reader = new JsonTextReader(File.OpenText(file)))
                {
                    json.Populate(reader, asset);
                }
            }
            return loaded[key] = asset;
        }

        internal static void Forget() => loaded.Clear();

        // In the JSON an asset field (Sprite, GameObject, ...) holds the resource path to load.
        class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
                reader.Value is string path ? Load(path, objectType) : null;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
