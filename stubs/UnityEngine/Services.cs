// Stand-in for the Unity engine, which is not rebuilt here: scene loading, PlayerPrefs, Application, Debug, Handheld, JsonUtility.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.active;
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Host.SceneIndex(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Host.scenes.Count)
            {
                Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            Host.loadIndex = sceneBuildIndex;
            return Host.loading = new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> store;
        static string FilePath => Path.Combine(Host.DataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Store => store ?? Load();
        internal static Dictionary<string, string> Load() => store = File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        static void Put(string key, string value) => Store[key] = value;
        static string Get(string key, char type) => Store.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Put(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Put(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(Host.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Store));
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only raises a flag here; Unity's Application.Quit closes the running player.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Output(message?.ToString() ?? "Null");
        public static void LogError(object message) => Host.Output("Error: " + message);
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Counts the call and prints a line instead of vibrating a device as Unity does.
            Host.Vibrations++;
            Host.Output("vibrate");
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties, while
        /// Unity's JsonUtility takes public and [SerializeField] fields and no properties.
        /// </summary>
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }
}
