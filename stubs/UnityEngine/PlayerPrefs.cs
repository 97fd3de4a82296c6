// Stand-in for Unity's PlayerPrefs: one JSON file, playerprefs.json in $PLAYERPREFS_DIR or the user's local app data.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;

        static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AntIdle");
                }
                return Path.Combine(dir, "playerprefs.json");
            }
        }

        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static string GetString(string key) => Data.TryGetValue(key, out string v) ? v : "";

        /// <summary>
        /// Writes the file on every change; Unity keeps changes in memory until PlayerPrefs.Save is
        /// called or the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Data[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }

        internal static void Forget() => data = null;
    }
}
