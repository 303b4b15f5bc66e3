/*
 * Music sound: it plays once enabled, and each frame its volume is set to the player's music
 * setting times m_volume.
 */
using UnityEngine;

public class MusicObject : SoundObject
{
    public override void EnableSound()
    {
        base.EnableSound();
        PlayAudioClip();
    }
	    
	public void Update()
	{
		audioSource.volume = Profile.PlayerSettings.MusicVolume*m_volume;
	}
}
