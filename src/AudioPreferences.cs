/*
 * Plain holder for music and sound volumes and their mute flags.
 */
using UnityEngine;

public class AudioPreferences
{
	public float MusicVolume;

	public float SoundVolume;

	public bool MuteMusic;

	public bool MuteSound;
}
