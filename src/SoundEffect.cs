using UnityEngine;
using System;

/// <summary>
/// One sound effect, added to the AudioManager's GameObject by AudioManager.LoadEffect, which counts
/// its users in refCount and destroys it when the count drops to zero. The clip, read from
/// Resources/Sounds/, plays through an AudioSource of its own on that GameObject.
/// </summary>
public class SoundEffect : MonoBehaviour
{
	private const string kSoundsFolder = "Sounds/";

	public int refCount = 0;

	private AudioSource mSource;

	/// <summary>
	/// A missing clip leaves the source without one, so Play does nothing.
	/// </summary>
	public void Load(string clipName)
	{
		mSource = gameObject.AddComponent<AudioSource>();
		mSource.clip = Resources.Load(kSoundsFolder + clipName) as AudioClip;
		mSource.volume = AudioManager.Instance.SystemSoundVolume;
	}

	public void Play(bool loop)
	{
		mSource.loop = loop;
		mSource.Play();
	}

	public void Stop()
	{
		mSource.Stop();
	}

	/// <summary>
	/// Subscribed to AudioManager.SoundVolumeChanage; takes the new SystemSoundVolume.
	/// </summary>
	public void OnChangeVolume(object sender, EventArgs e)
	{
		mSource.volume = AudioManager.Instance.SystemSoundVolume;
	}

	/// <summary>
	/// The source goes with the effect, since other effects share the GameObject.
	/// </summary>
	void OnDestroy()
	{
		if (mSource != null)
		{
			UnityEngine.Object.Destroy(mSource);
		}
	}
}
