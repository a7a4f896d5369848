/*
 * Keeps the game's shared sound. Awake adds two AudioSources to its own object: one for effects,
 * such as the click that PlayButtonSound plays, and one for the music that SetMusicTrack loops.
 * The MusicTrack value is used as the index into musicTracks, so MainTheme plays musicTracks[0],
 * and the array needs an entry for every value. The volume properties pass straight through to the
 * sources, so reading or setting them before Awake throws NullReferenceException.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	public enum MusicTrack
	{
		MainTheme
	}

	////////////////////////////////////////////////////////////////
	public	static	Global	instance;

	////////////////////////////////////////////////////////////////
	public	AudioClip		buttonSound;
	public	AudioClip[]		musicTracks;

	////////////////////////////////////////////////////////////////
	AudioSource				fxSource;
	AudioSource				musicSource;

	////////////////////////////////////////////////////////////////
	public float FXVolume
	{
		get { return fxSource.volume; }
		set { fxSource.volume = value; }
	}

	////////////////////////////////////////////////////////////////
	public float BGVolume
	{
		get { return musicSource.volume; }
		set { musicSource.volume = value; }
	}

	////////////////////////////////////////////////////////////////
	void Awake()
	{
		// One Global lives on through later levels; its two sources are its own object's, so a copy
		// made from the prefab sounds through its own.
		instance = this;
		DontDestroyOnLoad( gameObject );

		fxSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
	}

	////////////////////////////////////////////////////////////////
	public void SetMusicTrack( MusicTrack track )
	{
		musicSource.clip = musicTracks[ (int)track ];
		musicSource.loop = true;
		musicSource.Play();
	}

	////////////////////////////////////////////////////////////////
	public void PlayButtonSound()
	{
		fxSource.PlayOneShot( buttonSound );
	}
}
