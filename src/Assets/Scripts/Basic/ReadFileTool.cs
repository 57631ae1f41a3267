/*
 * Loads a JSON text asset from Resources and deserializes it. A missing asset yields default(T),
 * which for AddressToClasses is a null array.
 */
using UnityEngine;
using JsonFx.Json;

public static class ReadFileTool
{
    public static T AddressToClass<T>(string path)
    {
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (asset == null)
            return default(T);
        return JsonReader.Deserialize<T>(asset.text);
    }

    public static T[] AddressToClasses<T>(string path)
    {
        return AddressToClass<T[]>(path);
    }
}
