using UnityEngine;

/// <summary>
/// Keeps the game's audio settings in an AudioPreferences.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	private readonly AudioPreferences preferences = new AudioPreferences();

	public bool MuteMusic
	{
		get { return this.preferences.MuteMusic; }
		set { this.preferences.MuteMusic = value; }
	}

	public bool MuteSound
	{
		get { return this.preferences.MuteSound; }
		set { this.preferences.MuteSound = value; }
	}
}
