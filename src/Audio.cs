using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Reflection;

public class Audio : MonoBehaviour {
	public enum FadeTypes { In, Out, To };
	#region Variables
	private static AudioListener listener;
	private static GameObject parentObject = null;
	private static string className;
	private static string classLogName;
	
	public static bool initialized = false;
	
	static AudioMixer defaultMixer;
	
	static AudioMixerGroup sfxGroup;
	static AudioMixerGroup sfx3DGroup;
	static AudioMixerGroup musicGroup;
	
	public static bool allMuted = false;
	static bool sfxMuted = false;
	static bool sfx3DMuted = false;
	static bool musicMuted = false;
	
	static float storedSFXVolume = 0.0f;
	static float storedSFX3DVolume = 0.0f;
	static float storedMusicVolume = 0.0f;
	
	static bool debugNoAudio = false;
	
	private static Audio instance { get; set; }
	#endregion
	
	#region Methods
	[Header("Temp")]
	public bool useTarget = false;
	public GameObject target = null;
	public Transform positionTransform = null;
	public Transform rotationTransform = null;
	#endregion
	
	public static string currentMusicName;
	
	#region Initialization etc
	public static void Initialize() {
		// Repeated calls return early, so the manager object and listener are created only once
		// per initialization.
		if (initialized) {
			return;
		}
		
		className = MethodInfo.GetCurrentMethod().DeclaringType.Name;
		classLogName = "[" + className + "] ";
		
		// The AudioListener sits on this persistent manager object, so listening stays in place
		// across scene loads.
		parentObject = Utils.CreateManagerObject(className);
		listener = parentObject.AddComponent<AudioListener>();
		
		if(!Game.showDynamicGameObjects) {
			parentObject.hideFlags = HideFlags.HideInHierarchy;
		}
		
		// This keeps the manager and its 2D sources alive through scene changes.
		DontDestroyOnLoad(parentObject);
		
		defaultMixer = Resources.Load("Audio/Mixer/MasterMixer") as AudioMixer;
		
		// Takes the first mixer group whose path matches each name. The mixer asset must contain
		// these groups, or indexing fails.
		sfxGroup = defaultMixer.FindMatchingGroups("SFX")[0];
		sfx3DGroup = defaultMixer.FindMatchingGroups("SFX3D")[0];
		musicGroup = defaultMixer.FindMatchingGroups("Music")[0];
		
		currentMusicName = string.Empty;
		
		initialized = true;
		
		Debug.Log("[Audio] Available...");
	}
	
	void Awake() {
		instance = this;	
		Log("Available...");
	}
	
	void OnDestroy() {
		// Clearing the flag lets a later Initialize call rebuild the manager after it is
		// destroyed.
		initialized = false;
		instance = null;
	}

	void LateUpdate () {
		
	}
	
	
	
	public static void Reset() {
		// Destroying the manager object also removes every 2D and music source attached to it.
		Destroy(parentObject);
	}
	#endregion

	#region Debug Methods
	static void Log(string aLog) {
		Debug.Log(classLogName + aLog);
	}
	#endregion
	
	#region Volume Controls
	public static void MusicVolume(float aVolume) {
		// Before Initialize has loaded the mixer, volume calls do nothing.
		if(defaultMixer == null) {
			return;
		}
		// While muted, a new volume is only stored and takes effect on unmute. Writing it to the
		// mixer now would unmute the group.
		if(musicMuted) {
			storedMusicVolume = aVolume;
		}else{
			defaultMixer.SetFloat("MusicVolume", aVolume);
		}
	}
	
	public static void SFXVolume(float aVolume) {
		if(defaultMixer == null) {
			return;
		}
		if(sfxMuted) {
			storedSFXVolume = aVolume;
		}else{
			defaultMixer.SetFloat("SFXVolume", aVolume);
		}
	}
	#endregion

	#region Mute Stuff
	
	///Mute or Unmute all audio.
	public static void MuteAll(bool aState) {
		// The flag is set before the per-group calls. Each group still skips the call if it is
		// already in the requested state.
		allMuted = aState;
		MuteSFX(aState);
		MuteSFX3D(aState);
		MuteMusic(aState);
	}
	
	///Pause or Unpause all audio.
	public static void PauseAll(bool aState) {
		// 3D effects are not included, because PauseSFX matches only sfxGroup.
		PauseSFX(aState);
		PauseMusic(aState);
	}
	
	///Stop all audio playback.
	public static void StopAll() {
		StopAllSFX();
		StopAllMusic();
	}
	
	///Mute or Unmute all SFX through the mixer.
	public static void MuteSFX(bool aState) {
		Debug.Log("[Audio] MuteSFX(). Mute was: " + aState);
		
		if(defaultMixer == null) {
			return;
		}
		
		if(sfxMuted == aState) {
			return;
		}
		
		if(aState == true) {
			// Saves the live mixer value before muting so unmuting restores it. The equality guard
			// above keeps a second mute call from overwriting the saved value with -80.
			defaultMixer.GetFloat("SFXVolume", out storedSFXVolume);
			// -80 is used as silence on the mixer parameter, rather than changing each source's
			// volume.
			defaultMixer.SetFloat("SFXVolume", -80);
		}else{			
			defaultMixer.SetFloat("SFXVolume", storedSFXVolume);
		}
		
		sfxMuted = aState;
	}
	
	///Mute or Unmute all 3D SFX through the mixer.
	public static void MuteSFX3D(bool aState) {
		Debug.Log("[Audio] MuteSFX3D(). Mute was: " + aState);
		
		if(defaultMixer == null) {
			return;
		}
		
		if(sfx3DMuted == aState) {
			return;
		}
		
		if(aState == true) {
			defaultMixer.GetFloat("SFX3DVolume", out storedSFX3DVolume);
			defaultMixer.SetFloat("SFX3DVolume", -80);
		}else{			
			defaultMixer.SetFloat("SFX3DVolume", storedSFX3DVolume);
		}
		
		sfx3DMuted = aState;
	}
	
	///Mute or Unmute all music through the mixer.
	public static void MuteMusic(bool aState) {
		Debug.Log("[Audio] MuteMusic(). Mute was: " + aState);
		
		if(defaultMixer == null) {
			return;
		}
		
		if(musicMuted == aState) {
			return;
		}
		
		if(aState == true) {
			defaultMixer.GetFloat("MusicVolume", out storedMusicVolume);
			defaultMixer.SetFloat("MusicVolume", -80);
		}else{			
			defaultMixer.SetFloat("MusicVolume", storedMusicVolume);
		}
		
		musicMuted = aState;
	}
	#endregion

	#region Pause Stuff
	///Pause or unpause all SFX
	public static void PauseSFX(bool aState) {
		// Searches every loaded AudioSource, not only those on the manager object. Only sources
		// routed to sfxGroup are affected, so sources on sfx3DGroup keep playing.
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		
		foreach(AudioSource source in sources) {				
			if(source.outputAudioMixerGroup == sfxGroup) {
				if(aState == true) {
					source.Pause();
				}else{
					source.UnPause();
				}
			}
		}
	}
	
	///Pause or unpause all music
	public static void PauseMusic(bool aState) {
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		
		foreach(AudioSource source in sources) {				
			if(source.outputAudioMixerGroup == musicGroup) {
				if(aState == true) {
					source.Pause();
				}else{
					source.UnPause();
				}
			}
		}
	}
	#endregion
	
	#region Stop Stuff
	///Stop the playback of the AudioClip by its name.
	public static void StopSFX(string aSFXName) {
		// Only sources on the manager object are searched. 3D effects live on their reference
		// objects and are not reached here.
		AudioSource[] sources = parentObject.GetComponents<AudioSource>();
		// Clip assets carry the "_SFX" suffix, so the bare name passed in is extended to match
		// clip.name.
		string name = aSFXName + "_SFX";
		
		foreach(AudioSource source in sources) {
			// Every source with that clip is removed, so duplicates of the same effect all stop.
			if(source.clip.name == name) {
				Destroy(source);
			}
		}
	}
	
	///Stop the playback of the AudioClip by its name.
	public static void StopMusic(string aMusicName) {
		AudioSource[] sources = parentObject.GetComponents<AudioSource>();
		// Music clips carry the "_MSC" suffix.
		string name = aMusicName + "_MSC";
		
		foreach(AudioSource source in sources) {
			if(source.clip.name == name) {
				Destroy(source);
				currentMusicName = string.Empty;
			}
		}
	}
	
	///Stop the playback of all SFX
	public static void StopAllSFX() {
		AudioSource[] sources = parentObject.GetComponents<AudioSource>();
		
		foreach(AudioSource source in sources) {
			if(source.outputAudioMixerGroup == sfxGroup) {
				Destroy(source);
			}
		}
	}
	
	///Stop the playback of all music
	public static void StopAllMusic() {
		AudioSource[] sources = parentObject.GetComponents<AudioSource>();
		
		foreach(AudioSource source in sources) {
			if(source.outputAudioMixerGroup == musicGroup) {
				Destroy(source);
				currentMusicName = string.Empty;
			}
		}
	}
	
	#endregion
	
	#region Playback Stuff
	///Play SFX once by the given AudioClip reference at full volume.
	public static AudioSource PlaySFX(AudioClip anAudioClip) {
		return PlaySFX(anAudioClip, 1, 0);
	}
	
    ///Play SFX by the given AudioClip reference. aVolume controls the audio level from 0-1. aLoop controls looping: -1 = infinite loop, 0 = loop disabled, and 1+ = amount of loops (using AudioSource destruction). 
	public static AudioSource PlaySFX(AudioClip anAudioClip, float aVolume, int aLoop) {
		if(debugNoAudio) {
			return null;
		}
		
		// This check exists only on the two 2D effect overloads. 3D effects and music ignore the
		// settings mute.
		if(Settings.audio.mute) {
			return null;
		}
		
		// Each call adds a new AudioSource component, so overlapping plays of the same clip are
		// independent.
		AudioSource newAudioSource = parentObject.AddComponent<AudioSource>();
		newAudioSource.outputAudioMixerGroup = sfxGroup;
		newAudioSource.clip = anAudioClip;
		newAudioSource.volume = aVolume;
		
		// A looping source is cut off by the timed Destroy below, which is how a finite loop count
		// is enforced.
		if(aLoop != 0) {
			newAudioSource.loop = true;
		}
		
		if(aLoop >= 0) {
			// Needs a non-null clip, since its length sets the lifetime.
			Destroy(newAudioSource, anAudioClip.length * Mathf.Max(1, aLoop));
		}
		
		newAudioSource.Play();
		return newAudioSource;
	}
        
	///Play SFX once by the name of the audio clip (without "_SFX") at full volume.
	public static AudioSource PlaySFX(string aSFXName) {
		return PlaySFX(aSFXName, 1, 0);
	}
	
	///Play SFX once by the name of the audio clip (without "_SFX"). aVolume controls the audio level from 0-1.
	public static AudioSource PlaySFX(string aSFXName, float aVolume) {
		return PlaySFX(aSFXName, aVolume, 0);
	}
	
	///Play SFX by the name of the audio clip (without "_SFX"). aVolume controls the audio level from 0-1. aLoop controls looping: -1 = infinite loop, 0 = loop disabled, and 1+ = amount of loops (using AudioSource destruction).
	public static AudioSource PlaySFX(string aSFXName, float aVolume, int aLoop) {
		if(debugNoAudio) {
			return null;
		}
		
		if(Settings.audio.mute) {
			return null;
		}
		
		// Loads from a Resources folder on every call. The name is given without its "_SFX"
		// suffix.
		AudioClip clip = Resources.Load("Audio/SFX/" + aSFXName + "_SFX") as AudioClip;
		
		if(clip == null) {
			Debug.Log("[Audio] PlaySFX(). No such clip. Name was: " + aSFXName + "_SFX");
			return null;
		}
		
		AudioSource newAudioSource = parentObject.AddComponent<AudioSource>();
		newAudioSource.outputAudioMixerGroup = sfxGroup;
		newAudioSource.clip = clip;
		newAudioSource.volume = aVolume;
		
		if(aLoop != 0) {
			newAudioSource.loop = true;
		}
		
		if(aLoop >= 0) {
			Destroy(newAudioSource, clip.length * Mathf.Max(1, aLoop));
		}
		
		newAudioSource.Play();
		
		return newAudioSource;
	}
	
	///Play SFX in 3D by the given AudioClip name and attach it to the given reference GameObject.
	public static AudioSource PlaySFX3D(string aSFXName, GameObject aReferenceObject) {
		return PlaySFX3D(aSFXName, aReferenceObject, 1, 0, 100f);
	}
	
	///Play SFX in 3D by the given AudioClip name and attach it to the given reference GameObject. aMaxDistance defines how far the sound may be heard.
	public static AudioSource PlaySFX3D(string aSFXName, GameObject aReferenceObject, float aMaxDistance) {
		return PlaySFX3D(aSFXName, aReferenceObject, 1, 0, aMaxDistance);
	}
	
	
    ///Play SFX in 3D by the given AudioClip name, attach it to the given reference GameObject and control volume, looping: -1 = infinite loop, 0 = loop disabled, and 1+ = amount of loops. aMaxDistance defines how far the sound may be heard.
	public static AudioSource PlaySFX3D(string aSFXName, GameObject aReferenceObject, float aVolume, int aLoop, float aMaxDistance) {
	
		if(debugNoAudio) {
			return null;
		}
		
		// A 3D effect needs a host object; without one nothing is played.
		if(aReferenceObject == null) {
			return null;
		}
		
		AudioClip clip = Resources.Load("Audio/SFX/" + aSFXName + "_SFX") as AudioClip;
		
		if(clip == null) {
			Debug.Log("[Audio] PlaySFX(). No such clip. Name was: " + aSFXName + "_SFX");
			return null;
		}
		
		// The source is added to the reference object so it follows that object's position. It is
		// destroyed along with that object.
		AudioSource newAudioSource = aReferenceObject.AddComponent<AudioSource>();
		
		newAudioSource.outputAudioMixerGroup = sfx3DGroup;
		newAudioSource.clip = clip;
		newAudioSource.volume = aVolume;
		
		// Makes the source fully 3D. Volume falls linearly to zero at aMaxDistance from the
		// listener.
		newAudioSource.spatialBlend = 1.0f;
		newAudioSource.rolloffMode = AudioRolloffMode.Linear;
		newAudioSource.maxDistance = aMaxDistance;
		
		if(aLoop != 0) {
			newAudioSource.loop = true;
		}
		
		if(aLoop >= 0) {
			Destroy(newAudioSource, clip.length * Mathf.Max(1, aLoop));
		}
		
		newAudioSource.Play();
		
		return newAudioSource;
	}
	
	///Play music by name. Music loops infinitely by default.
	public static AudioSource PlayMusic(string aMusicName) {
		return PlayMusic(aMusicName, 1, -1);
	}

	///Play music by name, looping infinitely. aVolume controls the audio level from 0-1.
	public static AudioSource PlayMusic(string aMusicName, float aVolume) {
		return PlayMusic(aMusicName, aVolume, -1);
	}
	
	///Play music by name. aVolume controls the audio level from 0-1. aLoop controls looping: -1 = infinite loop, 0 = loop disabled, and 1+ = amount of loops (using AudioSource destruction).
	public static AudioSource PlayMusic(string aMusicName, float aVolume, int aLoop) {
		if(debugNoAudio) {
			return null;
		}
		
		// Starting music does not stop music that is already playing; several music sources can
		// play together.
		AudioClip clip = Resources.Load("Audio/Music/" + aMusicName + "_MSC") as AudioClip;
		
		if(clip == null) {
			Debug.Log("[Audio] PlayMusic(). No such clip. Name was: " + aMusicName + "_SFX");
			return null;
		}
		
		AudioSource newAudioSource = parentObject.AddComponent<AudioSource>();
		newAudioSource.outputAudioMixerGroup = musicGroup;
		newAudioSource.clip = clip;
		newAudioSource.volume = aVolume;
		
		if(aLoop != 0) {
			newAudioSource.loop = true;
		}
		
		if(aLoop >= 0) {
			Destroy(newAudioSource, clip.length * Mathf.Max(1, aLoop));
		}
		
		newAudioSource.Play();
		
		// Records the name without its suffix. The stop methods clear it only when they destroy a
		// matching source.
		currentMusicName = aMusicName;
		
		return newAudioSource;
	}
	#endregion
	
	#region Audio source control
	///Finds AudioSources by AudioClip name. Returns list.
	public static List<AudioSource> FindAudioSource(string aClipName) {
		List<AudioSource> audioSources = new List<AudioSource>();
		// Only sources on the manager object are searched, and the name must include its suffix.
		AudioSource[] sources = parentObject.GetComponents<AudioSource>();
		
		foreach(AudioSource source in sources) {
			if(source.clip.name == aClipName) {
				audioSources.Add(source);
			}
		}
		
		return audioSources;
	}
	#endregion
	
	#region Fading Audio
	///Fade audio: Finds audio source by name, then fade out with .5 default duration and 1 default volume. Source should be AudioSource or AudioClip.
	public static void FadeAudio(string aClipName) {
		FadeAudio(FindAudioSource(aClipName), FadeTypes.Out, 0.5f, 1);
	}
	
	///Fade audio: Finds audio source by name, then fade out. aFadeType defines type of fade performed: in, out or to (specific volume). aDuration defines duration of fade. Source should be AudioSource or AudioClip.
	public static void FadeAudio(string aClipName, FadeTypes aFadeType, float aDuration) {
		FadeAudio(FindAudioSource(aClipName), aFadeType, aDuration, 1);
	}
	
	///Fade audio: Finds audio source by name, then fade out. aFadeType defines type of fade performed: in, out or to (specific volume). aDuration defines duration of fade and aTargetVolume defines the volume it fades to or from depending on aFadeType. Source should be AudioSource or AudioClip.
	public static void FadeAudio(string aClipName, FadeTypes aFadeType, float aDuration, float aTargetVolume) {
		FadeAudio(FindAudioSource(aClipName), aFadeType, aDuration, aTargetVolume);
	}
	
	///Fade audio: Fade out with .5 default duration and 1 default volume. Source should be AudioSource or AudioClip.
	public static void FadeAudio(AudioSource anAudioSource) {
		FadeAudio(new List<AudioSource> {anAudioSource}, FadeTypes.Out, 0.5f, 1);
	}
	
	///Fade audio: Fade out. aFadeType defines type of fade performed: in, out or to (specific volume). aDuration defines duration of fade. Source should be AudioSource or AudioClip.
	public static void FadeAudio(AudioSource anAudioSource, FadeTypes aFadeType, float aDuration) {
		FadeAudio(new List<AudioSource> {anAudioSource}, aFadeType, aDuration, 1);
	}
	
	///Fade audio: Fade out. aFadeType defines type of fade performed: in, out or to (specific volume). aDuration defines duration of fade and aTargetVolume defines the volume it fades to or from depending on aFadeType. Source should be AudioSource or AudioClip.
	public static void FadeAudio(AudioSource anAudioSource, FadeTypes aFadeType, float aDuration, float aTargetVolume) {
		FadeAudio(new List<AudioSource> {anAudioSource}, aFadeType, aDuration, aTargetVolume);
	}
	
	///Fade all AudioSources in a list: Fade, aFadeType defines type of fade performed: in, out or to (specific volume). aDuration defines duration of fade and aTargetVolume defines the volume it fades to or from depending on aFadeType. Source should be AudioSource or AudioClip.
	public static void FadeAudio(List<AudioSource> anAudioSourceList, FadeTypes aFadeType, float aDuration, float aTargetVolume) {
	
		if(debugNoAudio) {
			return;
		}
	
		foreach(AudioSource anAudioSource in anAudioSourceList) {
			// One FadeAudio component is added to the manager object per source, and it carries
			// out the fade. An empty list adds nothing.
			Audio.parentObject.AddComponent<FadeAudio>().Initialize(anAudioSource, aFadeType, aDuration, aTargetVolume);
		}
	}
	#endregion
}
