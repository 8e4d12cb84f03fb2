/*
 * Plays music, dialog and sound effects through separate Unity AudioSources. Music uses a source
 * on the manager's own object, dialog uses a separate object, and effects use a fixed pool built
 * in Initialize, which must run before any other call. Every source gets a FadeComponent, which
 * handles fades, cross-fades, queued dialog and the end of each effect. An effect takes the first
 * pool slot whose clip is null and that is not playing, so the stop paths clear the clip to free a
 * slot. Looping effects are tracked per clip instance ID as a request count that PlayFX raises and
 * StopFX lowers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alrafen.Sound
{		
	using Utils;

	public class SoundManager : Manager
	{		
		/// <summary>
		/// Number of effect slots; it stays at 8 unless Initialize gets a single int parameter.
		/// </summary>
		private float _sfxPoolSize = 8;
		
		private AudioSource _backgroundAudioSource;
		
		private List<Pair<GameObject, AudioSource>> _sfxAudioSourcesPool;		
		/// <summary>
		/// Maps a looping clip's instance ID to how many PlayFX requests for it are still open;
		/// StopFX stops slots only down to that count.
		/// </summary>
		private Dictionary<int, int> _sfxLoopQueue; 
		
		
		private AudioSource _dialogAudioSource;
		/// <summary>
		/// Shared by reference with the dialog FadeComponent, which receives this same list on
		/// play, force and stop calls.
		/// </summary>
		private List<AudioClipWrapper> _dialogQueue;
		
		
		/// <summary>
		/// The setters keep these volumes within 0..1, and SetAudioSourceSettings multiplies each
		/// clip's own volume by them.
		/// </summary>
		private float _musicVolume;
		private float _sfxVolume;
		private float _dialogVolume;
		
		private bool _soundsEnabled; //Used to turn off the sounds


		public override void Initialize (params object[] parameters)
		{			
			Debug.Log("SoundManager::Initialize()");
			base.Initialize(parameters);
			
			this._musicVolume = 1.0f;
			this._sfxVolume = 1.0f;
			
			
			// Only one int argument changes the pool size; for example, Initialize(4) builds 4
			// slots, while Initialize(4, true) or a float argument keeps 8.
			if ( parameters.Length == 1 && parameters[0] is int )
				this._sfxPoolSize = (int)parameters[0];
			
			Debug.Log("SoundManager::Poolsize set to " + this._sfxPoolSize);
			this._dialogVolume = 1.0f;
			
			this._soundsEnabled = true;
			
			this._sfxAudioSourcesPool = new List<Pair<GameObject, AudioSource>>();
			this._sfxLoopQueue = new Dictionary<int, int>();
			this._dialogQueue = new List<AudioClipWrapper>();
			
			//Background music audio source
			this._backgroundAudioSource = this.gameObject.AddComponent<AudioSource>();
			this.gameObject.AddComponent<FadeComponent>();
			
			
			this._backgroundAudioSource.loop = true;
			// ignoreListenerVolume keeps the global listener volume from scaling this source, so
			// only the manager's own volumes apply; the dialog and effect sources are set up the
			// same way.
			this._backgroundAudioSource.ignoreListenerVolume = true;
			this._backgroundAudioSource.volume = this._musicVolume;
			
			//Dialog audio source
			GameObject dialogObj = new GameObject("AudioSourceDialog");
			this._dialogAudioSource = dialogObj.AddComponent<AudioSource>();
			dialogObj.AddComponent<FadeComponent>();
			
			this._dialogAudioSource.ignoreListenerVolume = true;
			this._dialogAudioSource.volume = this._dialogVolume;
			
			// Keeps the dialog source alive across scene loads; each effect slot below is kept the
			// same way.
			DontDestroyOnLoad(this._dialogAudioSource);
			
			// Each slot pairs its GameObject, which is moved to the sound's position on play, with
			// the AudioSource on it.
			for ( int i = 0; i < this._sfxPoolSize; ++i )
			{ 
				GameObject obj = new GameObject("AudioSourcePool" + i);
				AudioSource fxAudioSource = obj.AddComponent<AudioSource>();
				obj.AddComponent<FadeComponent>();
				fxAudioSource.ignoreListenerVolume = true;
				fxAudioSource.volume = this._sfxVolume;
				this._sfxAudioSourcesPool.Add(new Pair<GameObject, AudioSource>(obj, fxAudioSource));
				
				DontDestroyOnLoad(fxAudioSource);
			}		
		}

		public override void DeInitialize ()
		{
			// The manager's own GameObject stays, so only its music AudioSource is removed, while
			// the dialog object and every pool object are destroyed whole.
			AudioSource audio = this._backgroundAudioSource.GetComponent<AudioSource>();
			
			if ( audio )
			{
				Destroy(audio);
			}
			
			if ( this._dialogAudioSource )
			{
				Destroy(this._dialogAudioSource.gameObject);
				
			}
			
			for (int i=0; i < this._sfxAudioSourcesPool.Count; i++)
			{
				Pair<GameObject, AudioSource> slot = this._sfxAudioSourcesPool[i];
				
				if (slot != null && slot.first != null)
				{
					Destroy(slot.first);
				}
			}
		
			//Empty the pools
			this._sfxAudioSourcesPool.Clear();
			this._sfxLoopQueue.Clear();
			this._dialogQueue.Clear();
			
			// The base teardown runs last, after every source this manager created has been
			// scheduled for destruction and the collections are empty.
			base.DeInitialize();
		}

		/// <summary>
		/// Copies every per-clip setting onto the source, so a reused slot carries nothing over
		/// from its previous clip except the 3D values. The clip's volume is scaled by the user's
		/// volume for that kind of sound.
		/// </summary>
		internal static void SetAudioSourceSettings(AudioSource source, AudioClipWrapper audio, float volume = 1f)
		{
			source.clip = audio.audio;
			source.outputAudioMixerGroup = audio.output;
			source.volume = audio.volume * volume;
			source.pitch = audio.pitch;
			source.panStereo= audio.pan;
			source.GetComponent<FadeComponent>().fadeOutConfig = audio.fadeOutCurve;
			source.loop = audio.loop;
			source.spatialBlend = audio.factor3D;
			
			// With spatialBlend at 0 the source is fully 2D, so the 3D values are not needed and
			// are left untouched.
			if ( source.spatialBlend > 0 )
			{
				source.dopplerLevel = audio.doppler;
				source.spread = audio.spread;
				source.rolloffMode = audio.rolloff;
				source.minDistance = audio.minDistance;
				source.maxDistance = audio.maxDistance;
			}
		}
		
		//Plays a music cross-faded (if there is another music, or fade in) 
		public void PlayMusic(AudioClipWrapper audioClip, bool fadeIn) 
		{
			// Music ignores EnableSounds; only a null or muted wrapper is skipped.
			if ( audioClip && !audioClip.mute)
			{

				// When music is already playing, the FadeComponent cross-fades to the new clip in
				// a coroutine and is passed !fadeIn. Otherwise the clip either fades in or starts
				// at once with its settings applied here.
				if ( this._backgroundAudioSource.isPlaying)
				{	
					StartCoroutine(this._backgroundAudioSource.GetComponent<FadeComponent>().CrossFade(audioClip, !fadeIn, this._musicVolume));
				}
				else
				{
					if ( fadeIn )
					{
						this._backgroundAudioSource.GetComponent<FadeComponent>().FadeIn(audioClip, this._musicVolume);
					}
					else
					{
						SetAudioSourceSettings(this._backgroundAudioSource, audioClip, this._musicVolume);
						this._backgroundAudioSource.Play();
					}
				}
			}
		}
		
		/// <summary>
		/// Both overloads hand the clip and curve to the music FadeComponent; StopMusicWithCurve
		/// ends that playback.
		/// </summary>
		public void PlayMusicWithCurve(AudioClip audio, AnimationCurve curve)
		{
			this._backgroundAudioSource.GetComponent<FadeComponent>().PlayWithCurve(audio, curve);
		}

		public void PlayMusicWithCurve(AudioClipWrapper audio, AnimationCurve curve)
		{
			this._backgroundAudioSource.GetComponent<FadeComponent>().PlayWithCurve(audio, curve);
		}
		
		public void StopMusicWithCurve()
		{
			this._backgroundAudioSource.GetComponent<FadeComponent>().StopPlayCurve();
		}

		/// <summary>
		/// While a line is playing, forcePlaying puts the clip at the front of the queue and starts
		/// ForceDialog, and onQueue appends it; with neither flag the clip is dropped. When nothing
		/// is playing, the clip is appended and the FadeComponent plays the queue.
		/// </summary>
		public void PlayDialog(AudioClipWrapper clip, bool forcePlaying, bool onQueue)
		{
			if ( clip && this._soundsEnabled && !clip.mute )
			{
				if ( this._dialogAudioSource.isPlaying)
				{
					if ( forcePlaying )
					{
						this._dialogQueue.Insert(0, clip);
						StartCoroutine(this._dialogAudioSource.GetComponent<FadeComponent>().ForceDialog(this._dialogQueue));
					}
					else if ( onQueue )
					{
						this._dialogQueue.Add(clip);
					}
				}
				else
				{
					this._dialogQueue.Add(clip);
					this._dialogAudioSource.GetComponent<FadeComponent>().PlayDialog(this._dialogQueue);
				}
			}
		}

		public void PlayFX(AudioClipWrapper clip, bool fadein)
		{
			if ( this._soundsEnabled )
			{
				// Without a position, the sound plays at the world origin.
				this.PlayFX(clip, fadein, Vector3.zero);
			}
		}
		
		public void PlayFX(AudioClipWrapper clip, bool fadein, Transform emitter)
		{
			if ( this._soundsEnabled )
			{
				// The emitter's position is read once, so the sound does not follow the emitter
				// after it starts.
				this.PlayFX(clip, fadein, emitter.position);
			}
		}

		public void PlayFX(AudioClipWrapper clip, bool fadein, Vector3 position)
		{
			if ( clip && this._soundsEnabled && !clip.mute )
			{
				// The loop request count rises before the instance and slot checks, so it counts
				// requests even when no slot plays; for example, a second PlayFX of a looping clip
				// turns 1 into 2.
				if ( clip.loop )
				{
					int key = clip.audio.GetInstanceID();
					if ( this._sfxLoopQueue.ContainsKey(key) )
					{
						int num;
						this._sfxLoopQueue.TryGetValue(key, out num);
						this._sfxLoopQueue.Remove(key);
						this._sfxLoopQueue.Add(key, ++num);
					}
					else
					{
						this._sfxLoopQueue.Add(key, 1);
					}
				}
				
				// If the clip is at its instance limit or the pool has no free slot, the sound is
				// skipped without notice.
				if ( !this.AudioHasReachedMaxInstances(clip) )
				{		
					Pair<GameObject, AudioSource> freeSlot = this.GetFirstFreeFromSFXPool();
					
					if ( freeSlot != null )
					{
						//Move
						GameObject soundSpot = freeSlot.first;
						AudioSource source = freeSlot.second;
						
						
						//Setup				
						SetAudioSourceSettings(source, clip, this._sfxVolume);
						
						// Moving the slot's GameObject is what places a 3D sound in the world.
						soundSpot.transform.position = position;
						
						if ( fadein )
						{
							source.GetComponent<FadeComponent>().FadeIn(clip, this._sfxVolume);
						}
						else
						{
							source.Play();
						}
						
						// The clip length is handed to the FadeComponent whether or not the sound
						// fades in.
						source.GetComponent<FadeComponent>().PlayFXEnded(clip.audio.length);
					}
				}
			}
		}

		/// <summary>
		/// Affects only later PlayDialog and PlayFX calls; music and sounds already playing keep
		/// going.
		/// </summary>
		public void EnableSounds(bool enable)
		{
			this._soundsEnabled = enable;
		}

		/// <summary>
		/// Counts pool slots now playing the same clip, compared by instance ID, against
		/// maxSoundsAtOnce. For example, with a limit of 2 and two such slots playing, it returns
		/// true. A limit of 0 or less blocks the clip every time.
		/// </summary>
		private bool AudioHasReachedMaxInstances(AudioClipWrapper clip)
		{
			int num = 0;
			foreach( Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool )
			{
				if ( slot.second.isPlaying && slot.second.clip.GetInstanceID() == clip.audio.GetInstanceID())
				{
					num +=1;
				}
			}
			
			if ( num >= clip.maxSoundsAtOnce)
			{
				return true;
			}
			
			return false;
		}
		
		private Pair<GameObject, AudioSource> GetFirstFreeFromSFXPool()
		{
			foreach (Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool)
			{
				// A slot counts as free only once its clip is cleared, so a source that has
				// stopped but still holds a clip stays taken.
				if ( slot.second.clip == null && !slot.second.isPlaying )
				{
					return slot;
				}
			}
			return null;
		}

		public void StopMusic(bool fadeout)
		{	
			// Does nothing when no music clip has been set; the clip is kept after stopping.
			if ( this._backgroundAudioSource.clip != null )
			{
				FadeComponent fade = this._backgroundAudioSource.GetComponent<FadeComponent>();
				
				// Any running fade-out is stopped first, so the new fade or the immediate stop
				// starts from the current state.
				fade.StopFadeOut();
			
				if ( fadeout )
				{	
					fade.FadeOut();
				}
				else
				{
					this._backgroundAudioSource.Stop();
				}
			}
		}

		public void StopDialog(bool fadeout)
		{
			// Acts only while dialog is playing. The immediate path clears the clip but leaves
			// queued lines in _dialogQueue, while the fading path hands the queue to the
			// FadeComponent.
			if ( this._dialogAudioSource.isPlaying  )
			{
				if ( fadeout )
				{
					this._dialogAudioSource.GetComponent<FadeComponent>().StopDialog(this._dialogQueue);
				}
				else 
				{
					this._dialogAudioSource.Stop();
					this._dialogAudioSource.clip = null;
				}
			}
		}
		
		public void StopFX(AudioClipWrapper clip, bool fadeout)
		{
			if ( clip.loop  )
			{
				// TryGetValue leaves 0 for an unknown clip, so num drops to -1 and nothing is
				// added back. For example, a count of 2 becomes 1 and is stored again, while a
				// count of 1 removes the key.
				int num;
				int keyIns = clip.audio.GetInstanceID();
				this._sfxLoopQueue.TryGetValue(keyIns,out num);
				this._sfxLoopQueue.Remove(keyIns);
				num--;
				if (num>0)
				{
					this._sfxLoopQueue.Add(keyIns,num);
				}
				
				// A fading slot keeps its clip until the fade ends, so the slots stopped here are
				// counted off by hand.
				int loops = this.LoopsPlaying(keyIns);
				foreach( Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool )
				{
					// Slots are stopped only while more slots hold the clip than requests remain.
					// For example, 3 slots with the count dropping to 2: one slot is stopped, after
					// which 2 < 2 fails.
					if (slot.second.clip !=null &&  slot.second.clip.GetInstanceID() == clip.audio.GetInstanceID() && num < loops)
					{
						loops--;
						if ( fadeout )
						{
							slot.second.GetComponent<FadeComponent>().FadeOut();
						}
						else
						{
							slot.second.Stop();
							slot.second.clip = null;
						}
					}
				}
			}
			else
			{
				// For a non-looping clip, each call stops one playing slot, the first in pool
				// order.
				foreach( Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool )
				{
					if ( slot.second.isPlaying && slot.second.clip.GetInstanceID() == clip.audio.GetInstanceID() )
					{
						//Stops the first matching audio found
						if ( fadeout )
						{
							slot.second.GetComponent<FadeComponent>().FadeOut();
						}
						else
						{
							slot.second.Stop();
							slot.second.clip = null;
						}
						
						break;
					}
				}
			}
		}

		/// <summary>
		/// Drops the clip's loop request count entirely and stops every slot playing it, whether
		/// the clip loops or not.
		/// </summary>
		public void StopAllFXClip(AudioClipWrapper clip, bool fadeout)
		{
			int num;
			int keyIns = clip.audio.GetInstanceID();
			if (this._sfxLoopQueue.TryGetValue(keyIns, out num))
			{
				this._sfxLoopQueue.Remove(keyIns);
			}
			
			foreach( Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool )
			{
				if ( slot.second.isPlaying && slot.second.clip.GetInstanceID() == clip.audio.GetInstanceID() )
				{
					if ( fadeout )
					{
						slot.second.GetComponent<FadeComponent>().FadeOut();
					}
					else
					{
						slot.second.Stop();
						slot.second.clip = null;
					}
				}
			}
		}

		/// <summary>
		/// Counts slots holding the clip whether they are playing or not, so a slot still fading
		/// out is included.
		/// </summary>
		public int LoopsPlaying(int clipID)
		{
			int count=0;
			for (int i = 0; i < this._sfxAudioSourcesPool.Count; i++)
			{
				if ( this._sfxAudioSourcesPool[i].second.clip && this._sfxAudioSourcesPool[i].second.clip.GetInstanceID() == clipID)
				{
					count++;
				}
			}
			return count;
		}
		
		/// <summary>
		/// Stops every slot at once and clears its clip, which frees all slots; loop request counts
		/// in _sfxLoopQueue are left as they are.
		/// </summary>
		public void StopAllFX()
		{
			foreach( Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool )
			{
				if ( slot.second != null)
				{
					slot.second.Stop();
					slot.second.clip = null;
				}
			}		
		}

		/// <summary>
		/// The value is clamped to 0..1, so 1.5 becomes 1, and written straight to the music source
		/// without the clip's own volume factor.
		/// </summary>
		public void SetMusicVolume(float volume)
		{
			this._musicVolume = MathHelper.Clamp(volume, 0.0f, 1.0f);
			this._backgroundAudioSource.volume = this._musicVolume;
		}

		public void SetFXVolume(float volume)
		{			
			// Every slot, idle or not, gets the plain effect volume; the clip's own factor is
			// applied again on the next PlayFX.
			this._sfxVolume = MathHelper.Clamp(volume, 0.0f, 1.0f);
		
			foreach (Pair<GameObject, AudioSource> slot in this._sfxAudioSourcesPool )
			{
				if ( slot.second )
				{
					slot.second.volume = this._sfxVolume;
				}
			}
		}

		public void PauseDialog(bool pause)
		{ 
			if ( pause )
			{
				this._dialogAudioSource.Pause();
			}
			else 
			{
				this._dialogAudioSource.UnPause();
			}
		}
		
		public void PauseMusic(bool pause)
		{ 
			if ( pause )
			{
				this._backgroundAudioSource.Pause();
			}
			else 
			{
				this._backgroundAudioSource.UnPause();
			}
		}
		
		/// <summary>
		/// Pauses or resumes every slot, including idle ones.
		/// </summary>
		public void PauseAllFX(bool pause)
		{
			if ( pause )
			{
				for (int i = 0; i < this._sfxAudioSourcesPool.Count; ++i )
				{
					this._sfxAudioSourcesPool[i].second.Pause();
				}			
			}
			else 
			{
				for (int i = 0; i < this._sfxAudioSourcesPool.Count; ++i )
				{
					this._sfxAudioSourcesPool[i].second.UnPause();
				}
			}
		}

		/// <summary>
		/// Matches slots by clip name rather than by instance ID, using string.CompareTo, and skips
		/// slots without a clip.
		/// </summary>
		public void PauseFX(string audioName, bool pause)
		{
			if ( pause )
			{
				for (int i = 0; i < this._sfxAudioSourcesPool.Count; ++i )
				{
					if (this._sfxAudioSourcesPool[i].second.clip != null && this._sfxAudioSourcesPool[i].second.clip.name.CompareTo(audioName) == 0 )
					{
						this._sfxAudioSourcesPool[i].second.Pause();
					}
				}			
			}
			else 
			{
				for (int i = 0; i < this._sfxAudioSourcesPool.Count; ++i )
				{
					if (this._sfxAudioSourcesPool[i].second.clip != null && this._sfxAudioSourcesPool[i].second.clip.name.CompareTo(audioName) == 0 )
					{
						this._sfxAudioSourcesPool[i].second.UnPause();
					}
				}
			}
		}
	}
}
