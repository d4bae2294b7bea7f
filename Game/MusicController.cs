/*
 * Scene-wide audio hub. Awake publishes the instance, Start hands the music source to PlayMusic,
 * and the effect methods pass their clip to PlaySound on the sound source.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	public static MusicController Instance { get; private set; }

	public AudioSource soundSource;
	public AudioSource musicSource;

	public AudioClip newRecord;
	public AudioClip failSound;
	public AudioClip dragSound;

	void Awake()
	{
		// Each Awake overwrites Instance, so the last MusicController to wake is the one callers
		// reach.
		Instance = this;
	}

	void Start()
	{
		musicSource.PlayMusic();
	}

	public void SoundPlay(AudioClip clip)
	{
		soundSource.PlaySound(clip);
	}

	public void PlayFailSound()
	{
		SoundPlay(failSound);
	}

	public void PlayDragSound()
	{
		SoundPlay(dragSound);
	}
}
