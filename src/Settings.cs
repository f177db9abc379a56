/*
 * Keeps user preferences as a lazily created singleton, persisted as JSON through SavedData under
 * a fixed key. Load replaces the singleton with the deserialized copy and falls back to defaults
 * when nothing is saved or reading fails.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class Settings
{
    private const string _key = "Settings";

    private static Settings _instance;

    public bool vibrationOn = false;
    public bool soundFxOn = true;
    public bool musicOn = true;
    public bool showVibrationOption = true;
    public QualityLevel qualityLevel = QualityLevel.High;
    public string language = string.Empty;

    public Settings()
    {
    }
    
    public void Load()
    {
        // Load replaces the static instance, not the object it is called on, so callers must read
        // instance again afterwards.
        SavedData savedGame = SavedData.Load(_key);
        
        if(savedGame != null)
        {
            try
            {
                _instance = JsonReader.Deserialize<Settings>(savedGame.decryptedData);
            }
            catch(Exception e)
            {
                Debug.Log(e);
                
                _instance = new Settings();
            }
        }else
        {
            _instance = new Settings();
        }
    }
    
    /// <summary>
    /// Saves this object, which may no longer be the singleton if Load or Reset has replaced it.
    /// </summary>
    public void Save()
    {
        SavedData.Save(this, _key);
    }
    
    public void Reset()
    {
        _instance = new Settings();
        
        _instance.Save();
    }

    public static Settings instance
    {
        get 
        {
            if(_instance == null)
            {
                // Only defaults are created here; saved values appear only after Load runs.
                _instance = new Settings();
            }
            
            return _instance;
        }
    }
}
