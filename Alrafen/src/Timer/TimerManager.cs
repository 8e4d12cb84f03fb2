using System.Collections.Generic;
using UnityEngine;

namespace Alrafen.Timer
{
	/// <summary>
	/// Counts its timers down every frame: first the delay, then the trigger time. A timer that runs
	/// out calls its callback, or sends its notification, then repeats or stops.
	/// </summary>
	public class TimerManager : Manager
	{
		private List<Timer> _timers = new List<Timer>();

		/// <summary>
		/// The trigger time each timer held when it was added, counted again on every repeat.
		/// </summary>
		private Dictionary<Timer, float> _triggerTimes = new Dictionary<Timer, float>();

		public override void Initialize(params object[] parameters)
		{
			Debug.Log("TimerManager::Initialize()");
			base.Initialize(parameters);
		}

		public override void DeInitialize()
		{
			Debug.Log("TimerManager::DeInitialize()");
			_timers.Clear();
			_triggerTimes.Clear();
			base.DeInitialize();
		}

		public void AddTimer(Timer timer)
		{
			_timers.Add(timer);
			_triggerTimes[timer] = timer.TimeTrigger;
		}

		public void RemoveTimer(Timer timer)
		{
			_timers.Remove(timer);
			_triggerTimes.Remove(timer);
		}

		protected override void ManagerUpdate()
		{
			foreach (Timer timer in _timers.ToArray())
			{
				if (!timer.Enabled)
				{
					continue;
				}

				float elapsed = timer.UnscaledTimer ? Time.unscaledDeltaTime : Time.deltaTime;
				if (timer.DelayTime > 0)
				{
					timer.DelayTime -= elapsed;
					if (timer.DelayTime > 0)
					{
						continue;
					}
					elapsed = -timer.DelayTime;
					timer.DelayTime = 0;
				}

				timer.TimeTrigger -= elapsed;
				if (timer.TimeTrigger > 0)
				{
					continue;
				}

				if (timer.Callback != null)
				{
					timer.Callback();
				}
				else
				{
					Notifications.Invoke(timer.OnCompleteNotify);
				}

				// A callback that removed its own timer stops it.
				if (!_triggerTimes.ContainsKey(timer))
				{
					continue;
				}

				if (timer.RepeatCount > 0)
				{
					timer.RepeatCount--;
					timer.TimeTrigger += _triggerTimes[timer];
				}
				else
				{
					timer.Enabled = false;
					if (timer.AutoRemove)
					{
						RemoveTimer(timer);
					}
				}
			}
		}
	}
}
