using UnityEngine;
using System;

/// <summary>
/// Plays the background music, read from Resources/Sounds/, looped through an AudioSource on a
/// "MusicPlayer" GameObject that it creates on the first Load and keeps across scene loads.
/// Created on first access to Instance.
/// </summary>
public class MusicPlayer
{
	private const string kSoundsFolder = "Sounds/";

	private static MusicPlayer _instance = null;
	public static MusicPlayer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MusicPlayer();
			}
			return _instance;
		}
	}

	private AudioSource mSource;
	private string msCurrentMusic = string.Empty;

	/// <summary>
	/// Starts the named music. When that music is already playing it goes on without a restart;
	/// Stop first to restart it.
	/// </summary>
	public void Load(string musicName)
	{
		if (mSource == null)
		{
			GameObject obj = new GameObject("MusicPlayer");
			UnityEngine.Object.DontDestroyOnLoad(obj);
			mSource = obj.AddComponent<AudioSource>();
		}
		if (musicName == msCurrentMusic && mSource.isPlaying)
		{
			return;
		}
		mSource.Stop();
		mSource.clip = Resources.Load(kSoundsFolder + musicName) as AudioClip;
		mSource.loop = true;
		mSource.volume = AudioManager.Instance.SystemSoundVolume;
		mSource.Play();
		msCurrentMusic = musicName;
	}

	public void Stop()
	{
		if (mSource != null)
		{
			mSource.Stop();
		}
	}

	/// <summary>
	/// Subscribed to AudioManager.SoundVolumeChanage; takes the new SystemSoundVolume.
	/// </summary>
	public void OnChangeVolume(object sender, EventArgs e)
	{
		if (mSource != null)
		{
			mSource.volume = AudioManager.Instance.SystemSoundVolume;
		}
	}
}
