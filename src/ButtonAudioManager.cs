/*
 * Plays button press and release sounds through the scene instance that Awake registers.
 */
using UnityEngine;

public class ButtonAudioManager : MonoBehaviour
{
	protected static ButtonAudioManager instance;

	public AudioSource downAudio;
	public AudioSource upAudio;

	void Awake()
	{
		instance = this;
	}

	public static ButtonAudioManager GetInstance()
	{
		return instance;
	}

	public void OnDownAudio()
	{
		Play(downAudio);
	}

	public void OnUpAudio()
	{
		Play(upAudio);
	}

	protected void Play(AudioSource source)
	{
		// Stopping first restarts a sound that is still playing, and leaves it silent when sound
		// is off.
		source.Stop();
		if (SoundModel.soundEnabled)
		{
			source.Play();
		}
	}
}
