/*
 * Puts an AudioManager component on a GameObject named "AudioManager", which is found or created
 * on first use, and sends music to MusicPlayer and sound effects to cached SoundEffect components.
 * Effects are kept by name with a reference count that LoadEffect raises and UnloadEffect lowers;
 * the component is destroyed when the count reaches zero. On devices that PlatformUtility does not
 * report as high performance, playing, stopping, getting and loading any effect other than
 * "Arrow_Fire_12" does nothing or returns null. Volume changes reach music and loaded effects
 * through the SoundVolumeChanage event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AudioManager : MonoBehaviour {
	private const int MAX_SOUNDS = 10;
	
	public event EventHandler SoundVolumeChanage;
	
	private static AudioManager instance;
	private static GameObject obj;
	
	
	Dictionary<string, SoundEffect> soundList = new Dictionary<string, SoundEffect>();
	
	/// <summary>
	/// Static, so the volume outlives any single instance.
	/// </summary>
	static float mfVolume = 1.0f;
	public float SystemSoundVolume
	{
		get {return mfVolume;}
		set {mfVolume = value; 
			if (SoundVolumeChanage != null) {
				SoundVolumeChanage(this, new EventArgs());
			}
		}
	}
	
    public static GameObject Obj {
      
      get
      {
        if(obj == null)
        {
          obj = GameObject.Find("AudioManager");

          if(obj == null)
          {
            obj = new GameObject("AudioManager");
          }
        }
        return obj;
      }
    }

    public static AudioManager Instance {
      
      get
      {
        if(instance == null)
        {
          // A new component is added whenever the cached instance is null, for example after
          // OnApplicationQuit clears it.
          instance = Obj.AddComponent<AudioManager>();
        }

        return instance;
      }
    }

	void Awake () {


	}
	

	
	void OnDestroy () {
		foreach( KeyValuePair<string, SoundEffect> pair in soundList)
		{
			if(pair.Value != null)
			{
				UnityEngine.Object.Destroy(pair.Value);
			}
		}
		
	}
	
	
	protected void OnApplicationQuit()
	{
		if(obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
		instance = null;
	}
	
	
	#region Audio control method
	//*****  Music  *****
	public void PlayMusic(string name)
	{
		MusicPlayer.Instance.Load(name);
		// Subscribes the music player to volume changes on each call.
		SoundVolumeChanage += MusicPlayer.Instance.OnChangeVolume;
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Play Music " + name);
	}
	
	public void StopMusic()
	{
		MusicPlayer.Instance.Stop();
	}
	
	
	//*****  Sound Effects  ******
	public void RestartEffect (string name) {
		RestartEffect (name, false);
	}

	/// <summary>
	/// Stopping before playing restarts the clip from the beginning; unlike PlayEffect, this
	/// ignores the game speed scale.
	/// </summary>
	public void RestartEffect (string name, bool looping) {
		if (!PlatformUtility.IsHighPerformanceDevice() && name != "Arrow_Fire_12") {
			return ;
		}
	
		var effect = GetEffect (name);
		if (effect != null) {
			effect.Stop();
			effect.Play(looping);
		}
	}

	public void PlayEffectAnotherInstance (string name) {
		RestartEffect(name, false);
	}
	public void PlayEffect (string name) {
		PlayEffect(name, false);
	}

	public void PlayEffect (string name, bool looping) {
		if (!PlatformUtility.IsHighPerformanceDevice() && name != "Arrow_Fire_12") {
			return ;
		}
		// Effects are muted when the game speed scale is 0.1 or lower.
		if(GameLogic.sGameLogic != null && GameLogic.SpeedScaleFactor <= 0.1f)
		{
			return;
		}

		var effect = GetEffect (name);
		if (effect != null) {
			effect.Stop();
			effect.Play(looping);
		}
	}
	
	public void StopEffect (string name) {
		if (!PlatformUtility.IsHighPerformanceDevice() && name != "Arrow_Fire_12") {
			return ;
		}
		var effect = GetEffect (name);
		if (effect != null) {
			effect.Stop ();
		}
	}
	#endregion
	
	/// <summary>
	/// Returns the cached effect without changing its count, or loads it with a count of 1.
	/// </summary>
	public SoundEffect GetEffect(string name)
	{
		if (!PlatformUtility.IsHighPerformanceDevice() && name != "Arrow_Fire_12") {
			return null;
		}
		if (soundList.ContainsKey(name))
		{
			return soundList[name];
		}
		return LoadEffect(name);
	}
	public SoundEffect LoadEffect(string name)
	{
		if (!PlatformUtility.IsHighPerformanceDevice() && name != "Arrow_Fire_12") {
			return null;
		}
		if (soundList.ContainsKey(name))
		{
			SoundEffect t = soundList[name];
			t.refCount++;
			return t;
		}
		SoundEffect effect = Obj.AddComponent<SoundEffect>();
		SoundVolumeChanage += effect.OnChangeVolume;
		
		effect.Load(name);
		
		soundList.Add(name, effect);
		effect.refCount = 1;
		return effect;
	}

	public void UnloadEffect(string name)
	{
		// Example: two LoadEffect calls give a count of 2; the first unload keeps the effect, the
		// second unsubscribes, destroys and removes it. Unknown names are ignored.
		if (!soundList.ContainsKey(name))
		{
			return;
		}
		SoundEffect t = soundList[name];
		t.refCount--;
		if (t.refCount > 0)
		{
			return;
		}
		SoundVolumeChanage -= soundList[name].OnChangeVolume;
		UnityEngine.Object.Destroy(soundList[name]);
		soundList.Remove(name);
	}

}
