/*
 * A serialised audio clip with its volume and pitch, both defaulting to 1.
 */
using UnityEngine;

[System.Serializable]
public class BlockAudioSettings
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;
}
