/*
 * Holds the settings of one timed event: trigger time, start delay, repeat count, whether it
 * starts enabled and is removed when done, unscaled time, and either a notification name or a
 * callback. Both constructors store the starting time, delay, repeat count and unscaled flag
 * separately, so Reset can set the public values back to them after they change.
 */
using UnityEngine;

namespace Alrafen.Timer
{		
	public class Timer
	{
		public bool UnscaledTimer { get; set; }
		public string OnCompleteNotify { get; set; }
		public float TimeTrigger { get; set; }			
		public int RepeatCount { get; set; }
		public float DelayTime { get; set; }
		public bool AutoRemove { get; set; }
		public bool Enabled { get; set; }
		public Callback Callback { get; set; }
		
		private float _originalTimer;			
		private int _originalRepeatCount;
		private float _originalDelay;
		private bool _originalUnscaled;

		/// <summary>
		/// This also restores UnscaledTimer to its construction value.
		/// </summary>
		public void Reset()
		{
			// Enabled, AutoRemove, Callback and OnCompleteNotify are not restored, so a disabled
			// timer stays disabled after Reset.
			this.TimeTrigger = this._originalTimer;
			this.DelayTime = this._originalDelay;
			this.RepeatCount = this._originalRepeatCount;
			this.UnscaledTimer = this._originalUnscaled;
		}
		
		/// <summary>
		/// With a notification name, Callback is null.
		/// </summary>
		public Timer(float time, float delay, int repeat, bool autostart, bool autoremove, string notification = "OnTimerTimeOut", bool unscaled = false)
		{
			this.OnCompleteNotify = notification;
			this.TimeTrigger = time;
			this.DelayTime = delay;
			this.RepeatCount = repeat;
			this.AutoRemove = autoremove;
			this.Enabled = autostart;		

			this._originalTimer = time;
			this._originalRepeatCount = repeat;
			this._originalDelay = delay;

			this.Callback = null;

			this.UnscaledTimer = unscaled;
			this._originalUnscaled = unscaled;
		}

		/// <summary>
		/// With a callback, OnCompleteNotify still gets the default name.
		/// </summary>
		public Timer(float time, float delay, int repeat, bool autostart, bool autoremove, Callback callback, bool unscaled = false)
		{
			this.OnCompleteNotify = "OnTimerTimeOut";
			this.TimeTrigger = time;
			this.DelayTime = delay;
			this.RepeatCount = repeat;
			this.AutoRemove = autoremove;
			this.Enabled = autostart;		
			this.Callback = callback;
			
			this._originalTimer = time;
			this._originalRepeatCount = repeat;
			this._originalDelay = delay;

			this.UnscaledTimer = unscaled;
			this._originalUnscaled = unscaled;
		}
	}
}
