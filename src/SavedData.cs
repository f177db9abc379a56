using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Text kept in PlayerPrefs under a key. Nothing is encrypted: decryptedData is the stored text as it
/// was saved.
/// </summary>
public class SavedData
{
    public string decryptedData;

    public SavedData(string data)
    {
        decryptedData = data;
    }

    /// <summary>
    /// The data saved under key, or null when nothing is.
    /// </summary>
    public static SavedData Load(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            Debug.Log("Saved data: nothing saved under " + key + " yet");
            return null;
        }

        Debug.Log("Saved data: loaded " + key);
        return new SavedData(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// Stores a string as it is and anything else as JSON (its public fields), then writes
    /// PlayerPrefs out.
    /// </summary>
    public static void Save(object data, string key)
    {
        string text = data as string;

        if (text == null)
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb, new JsonWriterSettings());
            writer.Write(data);
            text = sb.ToString();
        }

        PlayerPrefs.SetString(key, text);
        PlayerPrefs.Save();
    }
}
