// Stand-in for Easy Save 3 (ES3): the default-file calls the game makes. Keys and values live in
// one JSON file, "SaveFile.es3" under Application.persistentDataPath, read fresh on every call and
// written on every change.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class ES3
{
    private const string FileName = "SaveFile.es3";

    private static string FilePath
    {
        get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); }
    }

    public static void Save<T>(string key, T value)
    {
        JObject data = Read();
        data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        Write(data);
    }

    /// <summary>
    /// Returns defaultValue when the key is absent; otherwise the stored value converted to T.
    /// </summary>
    public static T Load<T>(string key, T defaultValue)
    {
        JToken token;
        if (!Read().TryGetValue(key, out token))
        {
            return defaultValue;
        }
        return token.ToObject<T>();
    }

    public static bool KeyExists(string key)
    {
        return Read().ContainsKey(key);
    }

    public static void DeleteKey(string key)
    {
        JObject data = Read();
        if (data.Remove(key))
        {
            Write(data);
        }
    }

    public static bool FileExists()
    {
        return File.Exists(FilePath);
    }

    /// <summary>
    /// The keys of the save file; none when the file does not exist.
    /// </summary>
    public static string[] GetKeys()
    {
        return Read().Properties().Select(p => p.Name).ToArray();
    }

    private static JObject Read()
    {
        string path = FilePath;
        if (!File.Exists(path))
        {
            return new JObject();
        }
        string text = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(text))
        {
            return new JObject();
        }
        using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
        {
            // Strings that look like dates stay strings.
            reader.DateParseHandling = DateParseHandling.None;
            return JToken.ReadFrom(reader) as JObject ?? new JObject();
        }
    }

    private static void Write(JObject data)
    {
        string path = FilePath;
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(path, data.ToString(Formatting.Indented));
    }
}
