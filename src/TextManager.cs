/*
 * Loads localized strings from Resources text assets under Languages/, in which each entry is a
 * key line followed by a value line, and serves them by key through a lazily created singleton.
 * The first access loads English and then tries the device's system language, whose file replaces
 * English only if it exists.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public class TextManager {
	public static string[] languages = { "English", "German", "French", "Spanish", "Russian", "Italian", "Portuguese", "Dutch" };

	private string _language;
	private List<string> _texts = new List<string>();

	private TextManager(){}

	private static TextManager instance = null;
	private static Hashtable textTable = null;

	public static TextManager GetInstance() {
		if( instance == null ) {
			instance = new TextManager();
			textTable = new Hashtable();
			instance.LoadLanguage("English");
			Debug.Log("Attempting to load system language: "+Application.systemLanguage.ToString());
			instance.LoadLanguage(Application.systemLanguage.ToString());
		}
		return instance;
	}

	public bool LoadLanguage(string filename) {
		string path = "Languages/"+filename;
		TextAsset text_asset = (TextAsset)Resources.Load(path,typeof(TextAsset));
		if(text_asset == null) {
			Debug.Log(path + " file not found.");
			return false;
		}

		// Clearing happens only after the asset is found, so a missing language keeps the previous
		// table.
		textTable.Clear();
		_texts.Clear();

		string text_data = Encoding.UTF8.GetString(text_asset.bytes);
		StringReader reader = new StringReader(text_data);

		while(true) {
			string key = reader.ReadLine();
			string value = reader.ReadLine();
			
			// Reading stops at the first unpaired line, so an odd trailing key is dropped, while
			// blank lines still count as keys or values. Hashtable.Add throws on a repeated key.
			if(key != null && value != null) {
				// Turns escape sequences written in the file into real characters.
				value = Regex.Unescape(value);
				textTable.Add(key, value);
				_texts.Add(value);
			}
			else {
				break;
			}
		}
		
		reader.Close();
		_language = filename;

		return true;
	}

	public List<string> texts {
		get {
			return _texts;
		}
	}
	
	public string GetText(string key) {
		if(textTable.ContainsKey(key)) {
			return (string)textTable[key];
		}
		Debug.Log("UNKNOWN_TEXT_KEY: " + key);
		// A missing key returns a fixed placeholder instead of null.
		return "UNKNOWN_TEXT_KEY";
	}

	public string language {
		get {
			return _language;
		}
	}
}
