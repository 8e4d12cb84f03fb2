/*
 * Drives the AudioSource on its own object with coroutines whose handles sit in one field each; a
 * routine clears its field when it ends, so a non-null field means it is still running, and Stop
 * cancels a routine and clears its field. Clip settings come from
 * SoundManager.SetAudioSourceSettings. The dialog routine shares its queue list with the caller
 * and removes each clip once it has played.
 */
namespace Alrafen.Sound
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Fades, curves, dialog queues and effect ends on the AudioSource of its own object. Fades run
	/// in unscaled time, so they go on while the game is paused.
	/// </summary>
	public class FadeComponent : FadeOutConfig
	{
		public const float FadeInTime = 1f;
		public const float FadeOutTime = 1f;

		private Coroutine _fadeIn;
		private Coroutine _fadeOut;
		private Coroutine _curve;
		private Coroutine _dialog;
		private Coroutine _fxEnd;

		private AudioSource Source
		{
			get { return GetComponent<AudioSource>(); }
		}

		public void FadeIn(AudioClipWrapper clip, float volume = 1f)
		{
			// A running fade-out would stop the source and clear its clip after this Play, so it
			// is cancelled first.
			StopFadeOut();
			Stop(ref _fadeIn);
			SoundManager.SetAudioSourceSettings(Source, clip);
			Source.volume = 0;
			Source.Play();
			// The target is the clip's volume times the argument, e.g. 0.8 × 0.5 gives 0.4.
			_fadeIn = StartCoroutine(FadeInR(clip.volume * volume));
		}

		public void FadeOut()
		{
			Stop(ref _fadeIn);
			if (_fadeOut == null)
			{
				_fadeOut = StartCoroutine(FadeOutR());
			}
		}

		public void StopFadeOut()
		{
			Stop(ref _fadeOut);
		}

		public IEnumerator CrossFade(AudioClipWrapper clip, bool skipFadeIn, float volume = 1f)
		{
			FadeOut();
			// Yielding the Coroutine handle waits until FadeOutR has finished.
			yield return _fadeOut;
			if (skipFadeIn)
			{
				SoundManager.SetAudioSourceSettings(Source, clip, volume);
				Source.Play();
			}
			else
			{
				FadeIn(clip, volume);
			}
		}

		public void PlayWithCurve(AudioClip clip, AnimationCurve curve)
		{
			StopPlayCurve();
			// This overload sets only the clip, so the curve scales a volume of 1 and the source
			// keeps its other settings.
			Source.clip = clip;
			Source.Play();
			_curve = StartCoroutine(CurveR(curve, 1f));
		}

		public void PlayWithCurve(AudioClipWrapper clip, AnimationCurve curve)
		{
			StopPlayCurve();
			SoundManager.SetAudioSourceSettings(Source, clip);
			Source.Play();
			_curve = StartCoroutine(CurveR(curve, clip.volume));
		}

		public void StopPlayCurve()
		{
			Stop(ref _curve);
			Source.Stop();
		}

		public void PlayDialog(List<AudioClipWrapper> queue)
		{
			Stop(ref _dialog);
			_dialog = StartCoroutine(DialogR(queue));
		}

		/// <summary>
		/// The clip just put first takes over at once; the one it interrupts is dropped.
		/// </summary>
		public IEnumerator ForceDialog(List<AudioClipWrapper> queue)
		{
			Stop(ref _dialog);
			// Nothing here runs until the enumerator is iterated, e.g. by StartCoroutine; the
			// playing clip is recognised by comparing its AudioClip with the source's.
			if (queue.Count > 1 && queue[1].audio == Source.clip)
			{
				queue.RemoveAt(1);
			}
			PlayDialog(queue);
			yield break;
		}

		public void StopDialog(List<AudioClipWrapper> queue)
		{
			Stop(ref _dialog);
			queue.Clear();
			FadeOut();
		}

		public void PlayFXEnded(float length)
		{
			Stop(ref _fxEnd);
			_fxEnd = StartCoroutine(FXEndedR(length));
		}

		private IEnumerator FadeInR(float volume)
		{
			float t = 0;
			while (t < FadeInTime)
			{
				yield return null;
				t += Time.unscaledDeltaTime;
				// Mathf.Lerp clamps its fraction to 1, so the last frame sets exactly the target
				// even when t overshoots FadeInTime.
				Source.volume = Mathf.Lerp(0, volume, t / FadeInTime);
			}
			_fadeIn = null;
		}

		/// <summary>
		/// The volume follows fadeOutConfig over the curve's length, or a straight ramp of FadeOutTime
		/// without a curve; then the source stops and its clip is cleared.
		/// </summary>
		private IEnumerator FadeOutR()
		{
			AudioSource source = Source;
			float start = source.volume;
			bool curved = fadeOutConfig != null && fadeOutConfig.length > 0;
			// With no curve and a start of 0.6, half a second in the volume is 0.6 × (1 − 0.5) =
			// 0.3.
			float length = curved ? fadeOutConfig.keys[fadeOutConfig.length - 1].time : FadeOutTime;
			float t = 0;
			while (t < length)
			{
				source.volume = start * (curved ? fadeOutConfig.Evaluate(t) : 1 - t / length);
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			source.Stop();
			source.clip = null;
			// The start volume is put back after stopping, so the next play on this source is not
			// left silent.
			source.volume = start;
			_fadeOut = null;
		}

		private IEnumerator CurveR(AnimationCurve curve, float volume)
		{
			float end = curve.length > 0 ? curve.keys[curve.length - 1].time : 0;
			float t = 0;
			while (true)
			{
				Source.volume = volume * curve.Evaluate(t);
				// The check comes after the volume is set, so the value at or past the last key is
				// applied before the routine ends.
				if (t >= end)
				{
					break;
				}
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			_curve = null;
		}

		private IEnumerator DialogR(List<AudioClipWrapper> queue)
		{
			while (queue.Count > 0)
			{
				AudioClipWrapper clip = queue[0];
				SoundManager.SetAudioSourceSettings(Source, clip);
				Source.Play();
				float t = 0;
				while (t < clip.audio.length)
				{
					yield return null;
					// Another call has taken the source, so this routine ends and leaves the queue
					// as it stands.
					if (Source.clip != clip.audio)
					{
						_dialog = null;
						yield break;
					}
					// Time counts only while the source plays, so a paused clip does not use up
					// its length.
					if (Source.isPlaying)
					{
						t += Time.unscaledDeltaTime;
					}
				}
				queue.Remove(clip);
			}
			Source.Stop();
			Source.clip = null;
			_dialog = null;
		}

		private IEnumerator FXEndedR(float length)
		{
			AudioClip clip = Source.clip;
			float t = 0;
			while (t < length)
			{
				yield return null;
				t += Time.unscaledDeltaTime;
			}
			// A looping source, or one whose clip changed meanwhile, is left playing.
			if (!Source.loop && Source.clip == clip)
			{
				Source.Stop();
				Source.clip = null;
			}
			_fxEnd = null;
		}

		private void Stop(ref Coroutine routine)
		{
			if (routine != null)
			{
				StopCoroutine(routine);
				routine = null;
			}
		}
	}
}
