using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// One clip and how SoundManager plays it. The defaults play the clip as it is.
/// </summary>
public class AudioClipWrapper : ScriptableObject
{
	public AudioClip audio;
	public AudioMixerGroup output;
	public float volume = 1f;
	public float pitch = 1f;
	public float pan;
	public AnimationCurve fadeOutCurve;
	public bool loop;
	public float factor3D;
	public float doppler = 1f;
	public float spread;
	public AudioRolloffMode rolloff;
	public float minDistance = 1f;
	public float maxDistance = 500f;
	public bool mute;
	public int maxSoundsAtOnce = 1;
}
