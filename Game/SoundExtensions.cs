/*
 * Stores the sound and music switches in PlayerPrefs as 1 or 0, saving on each change. It also
 * adds AudioSource extensions that play only when the matching switch is on.
 */
using UnityEngine;

public static class SoundExtensions
{
	public static bool IsSoundsOn
	{
		get 
		{
			// Defaults to 1, so sounds and music count as on until they are turned off.
			return PlayerPrefs.GetInt("SoundsOn", 1) == 1;
		}
		set 
		{
			if (value)
			{
				PlayerPrefs.SetInt("SoundsOn", 1);
			}
			else
			{
				PlayerPrefs.SetInt("SoundsOn", 0);
			}
			PlayerPrefs.Save();
			
		}
	}

	public static bool IsMusicOn
	{
		get 
		{
			return PlayerPrefs.GetInt("MusicOn", 1) == 1;
		}
		set 
		{
			if (value)
			{
				PlayerPrefs.SetInt("MusicOn", 1);
			}
			else
			{
				PlayerPrefs.SetInt("MusicOn", 0);
			}
			PlayerPrefs.Save();
			
		}
	}

    public static void PlaySound(this AudioSource sound, AudioClip clip, bool play = true)
    {
        if (IsSoundsOn && sound != null)
        {
            if (play)
            {
                sound.PlayOneShot(clip);
            }
            else
            {
                // Stopping is also skipped while sounds are off or the source is null.
                sound.Stop();
            }
        }
    }

    /// <summary>
    /// Call again after changing IsMusicOn; it starts or stops the source to match.
    /// </summary>
    public static void PlayMusic(this AudioSource music)
    {
        if(IsMusicOn && music != null)
        {
            music.Play();
        }
        else if(music != null)
        {
            music.Stop();
        }
    }
}
