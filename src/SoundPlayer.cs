/*
 * Replaces clips in AudioController items with ogg or wav files found on disk, and wraps
 * AudioController calls for playing, pausing and volume. The instance getter creates a GameObject
 * carrying this component. Init must then be called to add the audio source and listener and to
 * start loading. Each file loads in its own coroutine, where name parsing picks the audio item and
 * sub-item to replace.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SoundPlayer : MonoBehaviour
{
	private string absolutePath = "./";
	private string[] fileTypes = new string[] {"ogg", "wav"};
	private static SoundPlayer _instance;
	private FileInfo[] files;
	
	public GameObject _soundPlayerGameObject;
	
	private AudioSource _soundSource;

	public SoundPlayer ()
	{
	}
	
	public void Init ()
	{
		_soundSource = _soundPlayerGameObject.AddComponent<AudioSource>();
		
		//Add an audio listener to the object.
		_soundPlayerGameObject.AddComponent<AudioListener>();
		
		// Outside the editor the folder stays the working directory.
		if (Application.isEditor)
		{
			absolutePath = "Assets/";
		}
		
		ReloadSounds ();
	}

	private void ReloadSounds()
	{	
		DirectoryInfo folder = new DirectoryInfo(absolutePath);
		// Only the folder's top level is scanned; subfolders are not searched.
		files = folder.GetFiles();
		foreach (FileInfo fileInfo in files)
		{
			if (ValidFileType(fileInfo.FullName))
			{
				Debug.Log("Start loading "+fileInfo.FullName);			
				StartCoroutine(loadFile(fileInfo.FullName));			
			}
		}
		
	}

	// does this file have a valid file extension?
	private bool ValidFileType (string filename)
	{
		foreach (string fileType in fileTypes)
		{
			// Any path containing .meta is rejected, so sound.meta.ogg fails even though it ends
			// in a sound type.
			if (filename.IndexOf(".meta")>-1)
			{
				return false;				
			}
			if (filename.EndsWith("." + fileType))
			{
				return true;				
			}
		}
		
		return false;
	}

	// is a string secretly an integer?
	private bool IsInt (string str) 
	{
		int integer;
		return int.TryParse(str, out integer);
	}

	// load an audio file
	private IEnumerator loadFile (string path)
	{
		// The file is read through WWW with a file URL, and the loop yields on it until the clip
		// is ready or an error is set.
		WWW www = new WWW("file://" + path);
		AudioClip myAudioClip = www.audioClip;
		
		while (!myAudioClip.isReadyToPlay)
		{
			// A file that fails to load never becomes ready, so its load ends here.
			if (www.error != null)
			{
				yield break;
			}
			yield return www;
		}
		
		AudioClip clip = www.GetAudioClip(false);
		// These splits cut the path down to the file name without folders or extension.
		// Assets/car_jump_2.ogg becomes car_jump_2, and a.b.ogg keeps only b.
		string[] parts = path.Split('\\');
		clip.name = parts [parts.Length - 1];
		
		parts = clip.name.Split('.');
		clip.name = parts [parts.Length - 2];
		
		parts = clip.name.Split('/');
		clip.name = parts [parts.Length - 1];
		
		// Underscore parts choose the item and sub-item: car_jump_2 gives car_jump and 2, jump_3
		// gives jump and 3, and car_jump gives car_jump and 0. With three or more parts the last
		// part is dropped even when it is not a number.
		parts = clip.name.Split('_');
		int number = 0;
		string name = null;
		
		if (parts.Length > 2)
		{
			if (IsInt(parts[parts.Length - 1]))
			{
				number = System.Convert.ToInt32(parts[parts.Length - 1]);
			}

			name = parts[parts.Length - 3] + "_" + parts[parts.Length -2];

			Debug.Log ("Replacing audio item: " + name + "_" + number);
		}
		else if (parts.Length > 1)
		{
			if (IsInt(parts[parts.Length - 1]))
			{
				number = System.Convert.ToInt32(parts[parts.Length - 1]);
			
				name = parts[parts.Length - 2];

				Debug.Log ("Replacing audio item: " + name + "_" + number);
			}else
			{
				name = parts[parts.Length - 2] + "_" + parts[parts.Length - 1];

                Debug.Log ("Replacing audio item: " + name);
			}
		}
		else
		{
			number = 0;

			name = parts[parts.Length - 1];

			Debug.Log ("Replacing audio item: " + name);
		}
		
		// An item found under the parsed name gets the clip at index number if that index exists.
		// Otherwise an item named name_number gets it as its first sub-item, so jump_3 can fill
		// either jump's fourth sub-item or an item called jump_3.
		AudioItem audioItem = AudioController.GetAudioItem(name);
		
		if (audioItem != null)
		{
			if(number < audioItem.subItems.Length)
			{
				audioItem.subItems[number].Clip = clip;

				Debug.Log ("Replacement succesful!");
			}else
			{
				Debug.Log ("Can't find sub item: " + number);
			}
		}else
		{
			audioItem = AudioController.GetAudioItem(name + "_" + number);

			if(audioItem != null)
			{
				audioItem.subItems[0].Clip = clip;

				Debug.Log ("Replacement succesful!");
			}else
			{
				Debug.Log ("Can't find audio item: " + name);
			}
		}
	}

	public void SetVolume (string categoryId, float volume)
	{
		AudioController.SetCategoryVolume (categoryId, volume);
	}

	public void Pause()
	{
		AudioController.PauseAll(0.5f);
	}

	public void Resume()
	{
		AudioController.UnpauseAll(0.5f);
	}

	public void PlayMusic (string soundId, float delay = 0f)
	{
        AudioController.PlayMusic(soundId, 1f, delay);
	}
	
	public void PauseMusic()
	{
		AudioController.PauseMusic(0.5f);
	}
	
	public void ResumeMusic()
	{
		AudioController.UnpauseMusic(0.5f);
	}

	public void StopMusic()
	{
		AudioController.StopMusic(0.5f);
	}

	public void PlaySound (string soundId)
	{
		AudioController.Play(soundId);
	}
	
	public void StopSound (string soundId)
	{
		AudioController.Stop(soundId);
	}

    public void PlaySound(string soundId, float pitch, float volume = 1f)
    {
        // Play can return null, so pitch and volume are set only when an audio object came back.
        AudioObject audioObject = AudioController.Play(soundId);

        if(audioObject != null)
        {
            audioObject.pitch = pitch;
            audioObject.volume = volume;
        }
    }

    public void PlaySoundDelayed (string soundId, float delay)
    {
        AudioController.Play(soundId, 1f, delay);
    }
    
    public void PlaySoundDelayed (string soundId, float delay, float pitch)
    {
        AudioObject audioObject = AudioController.Play(soundId, 1f, delay);

        if (audioObject != null)
        {
            audioObject.pitch = pitch;
        }
    }

	public void SetSoundVolume (float volume)
	{
		// These category names must match categories configured in the AudioController.
		AudioController.SetCategoryVolume ("Sound FXs", volume);
	}

	public void SetMusicVolume (float volume)
	{
		AudioController.SetCategoryVolume ("Music", volume);
	}

	public GameObject soundPlayerGameObject
	{
		get
		{
			return _soundPlayerGameObject;
		}
		
		set
		{
			_soundPlayerGameObject = value;
		}
	}

	public static SoundPlayer instance
	{
		get
		{
			if (_instance == null)
			{
				// Builds a new GameObject named SoundPlayer holding this component and stores it,
				// but does not call Init.
				GameObject soundPlayerGameObject = new GameObject("SoundPlayer");
				_instance = soundPlayerGameObject.AddComponent<SoundPlayer>();
				_instance.soundPlayerGameObject = soundPlayerGameObject;
			}
			return _instance;
		}
	}
}
