/*
 * Plays a one-shot impact sound at half volume when this object collides, taking a clip for
 * soundType from the level's SoundManager.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PhysicsSound : MonoBehaviour {

    AudioSource aSource;
	public string soundType;
	public SoundManager soundManager;
    // Use this for initialization
    void Start ()
	{
        soundManager = LevelManager.instance.gameObject.GetComponent<SoundManager>();
        aSource = GetComponent<AudioSource>();
    }
    void OnCollisionEnter (Collision collision)
	{
        float velocity = collision.relativeVelocity.magnitude;
		AudioClip audioClip = null;
        
        // Impacts above 4 ask GetRandomSound with false first, and those above 1.5 ask with true
        // first. Each falls back to the other flag, and impacts of 1.5 or slower play nothing.
        if (velocity > 4.0f)
		{
			audioClip = soundManager.GetRandomSound(soundType,false);
			if (audioClip == null)
			{
				audioClip = soundManager.GetRandomSound(soundType,true);
			}
		}else 
		if (velocity > 1.5f)
		{
			audioClip = soundManager.GetRandomSound(soundType,true);
			if (audioClip == null)
			{
				audioClip = soundManager.GetRandomSound(soundType,false);
			}
		}
		if (audioClip != null)
		{
			aSource.PlayOneShot(audioClip, 0.5f);
		}
	}
}
