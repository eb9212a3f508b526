/*
 * Keeps the audio setting in PlayerPrefs as an int array of version then audio_enabled, and mutes
 * audio on load when the setting is 0.
 */
using UnityEngine;

public class settingsData
{
	// constants
	public const int SETTINGS_DATA_VERSION = 1;
	
	// PlayerPrefs keys
	public const string DATA_KEY = "SD_SettingsData";

	// variables
	private int versionNumber;
	public int audio_enabled;

	public settingsData()
	{
	}
	
	public void Reset()
	{
		versionNumber = SETTINGS_DATA_VERSION;
		audio_enabled = 1;
	}
	
	public void Load()
	{
		
		// Reset must run first, because a missing key or a stored version below 1 writes out the
		// current field values instead of reading them.
		if ( PlayerPrefs.HasKey(DATA_KEY) )
		{
			int[] data = PlayerPrefsX.GetIntArray( DATA_KEY );
			
			// update version number
			versionNumber = data[0];
			
			// load data
			if ( versionNumber < 1 )
			{
				// save data back
				Save();
			}
			else
			{
				// load new data
				audio_enabled = data[1];
			}
		}
		else
		{
			Save();
		}
		
		if ( audio_enabled == 0 )
		{
			AudioManager.Instance.SetAudioMute();
		}
	}
	
	public void Save()
	{
		int[] data = new int[2];
		 
		data[0] = versionNumber = SETTINGS_DATA_VERSION;
		data[1] = audio_enabled;
		
		PlayerPrefsX.SetIntArray(DATA_KEY, data );
		PlayerPrefs.Save();
	}

	public void ToggleAudio()
	{
		if ( audio_enabled == 1 )
		{
			audio_enabled = 0;
		}
		else
		{
			audio_enabled = 1;
		}

		Save();
	}
}
