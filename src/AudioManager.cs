/*
 * Keeps one persistent AudioManager that plays clips on a main source, rate-limits some sounds
 * with a cooldown, fades music in and out, and stores sound and music toggles in PlayerPrefs.
 * Preferences are saved as 0 for on and -1 for off, and Start replays a stored -1 by toggling,
 * since both flags start true.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {
	public static AudioManager instance = null;
	/// <summary>
	/// Cleared by PlaySoundWithCooldown; Update sets it again once canPlayTimer exceeds
	/// audioPlayCooldown, so with the default 4 the next cooldown sound plays after more than 4 s.
	/// </summary>
	public bool canPlay;
	
	public AudioSource mainSource;
	public AudioSource musicSource;
	public AudioSource[] secondarySources;
	public SoundToggleButton[] audioButtons;
	public SoundToggleButton[] musicButtons;
	public float audioPlayCooldown = 4f;
	public bool soundIsActive = true;
	public bool musicIsActive = true;
	float canPlayTimer;
	float startMusicVolume;
	void Awake () {
		if (instance == null) instance = this;
		else if (instance != this) Destroy(gameObject);
		
		DontDestroyOnLoad(gameObject); //singleton pattern
		
		// The inspector volume becomes the target that fade-in climbs back to.
		startMusicVolume = musicSource.volume;
	}
	void Start () {
		if (PlayerPrefs.HasKey("SoundPref")) {
			int pref = PlayerPrefs.GetInt("SoundPref");
			if (pref == -1) ToggleSound();
		}
		if (PlayerPrefs.HasKey("MusicPref")) {
			int pref = PlayerPrefs.GetInt("MusicPref");
			if (pref == -1) ToggleMusic();
		}
	}
	void Update () {
		if (!canPlay) {
			canPlayTimer += Time.deltaTime;
			if (canPlayTimer > audioPlayCooldown) {
				canPlayTimer = 0;
				canPlay = true;
			}
		}
	}
	public void Play(AudioClip clip) {
		// A clip is dropped, not queued, while the main source is still playing.
		if (!mainSource.isPlaying && soundIsActive) {
			mainSource.clip = clip;
			mainSource.Play();
		}
	}
	public void PlaySoundWithCooldown(AudioClip clip) {
		if (canPlay && soundIsActive) {
			Play(clip);
			canPlay = false;
		}
	}
	public void ToggleSound() {
		soundIsActive = !soundIsActive;
		
		mainSource.enabled = soundIsActive;
		
		foreach (AudioSource source in secondarySources) source.enabled = soundIsActive;
		
		foreach (SoundToggleButton button in audioButtons) button.Toggle(false);
		
		PlayerPrefs.SetInt("SoundPref",soundIsActive?0:-1);
	}
	public void ToggleMusic() {
		musicIsActive = !musicIsActive;
		
		musicSource.enabled = musicIsActive;
		
		foreach (SoundToggleButton button in musicButtons) button.Toggle(true);
		
		PlayerPrefs.SetInt("MusicPref",musicIsActive?0:-1);
	}
	public void StartMusic() {
		if (musicIsActive) musicSource.enabled = true;
		// Any running fade is stopped by name first so a fade-in and fade-out never run together;
		// the string overloads are used for both calls so StopCoroutine finds it.
		StopCoroutine("ChangeMusicVolume");
		StartCoroutine("ChangeMusicVolume",1);
	}
	public void StopMusic() {
		StopCoroutine("ChangeMusicVolume");
		StartCoroutine("ChangeMusicVolume",-1);
	}
	IEnumerator ChangeMusicVolume(int upOrDown) {
		if (upOrDown > 0) {
			while (musicSource.volume < startMusicVolume) {
				// The volume changes by 0.5 per second, so a fade from 0 to 1 takes about 2 s and
				// may end slightly above startMusicVolume.
				musicSource.volume += 0.5f * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
		else {
			while (musicSource.volume > 0) {
				musicSource.volume -= 0.5f * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			// Disabled only after the fade-out reaches zero.
			musicSource.enabled = false;
		}
	}
}
