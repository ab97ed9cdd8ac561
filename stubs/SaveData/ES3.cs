// Stand-in for Easy Save 3: keys saved as JSON in one save file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Settings
{
    public string path = "SaveFile.es3";
    internal string FullPath => Path.Combine(Application.persistentDataPath, path);
}

public static class ES3
{
    static JObject Read(ES3Settings s) => File.Exists(s.FullPath) ? JObject.Parse(File.ReadAllText(s.FullPath)) : new JObject();

    public static void Save<T>(string key, T value) => Save(key, value, new ES3Settings());
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        var file = Read(settings);
        // Stores the bare JSON of the value, whereas Easy Save 3 wraps each key's value together
        // with its type name.
        file[key] = JToken.FromObject(value);
        Directory.CreateDirectory(Path.GetDirectoryName(settings.FullPath));
        File.WriteAllText(settings.FullPath, file.ToString(Formatting.None));
    }

    public static T Load<T>(string key, T defaultValue) => Load(key, defaultValue, new ES3Settings());
    public static T Load<T>(string key, T defaultValue, ES3Settings settings) =>
        Read(settings).TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;

    public static bool FileExists() => File.Exists(new ES3Settings().FullPath);
}
