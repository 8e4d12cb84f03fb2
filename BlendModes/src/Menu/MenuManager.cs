/*
 * Adds a log line to each end of the base Manager's life, logging before calling the base.
 */
using UnityEngine;

namespace Menu
{
	public class MenuManager : Alrafen.Manager
	{
		public override void Initialize (params object[] parameters)
		{
			Debug.Log ("MenuManager::Initialize()");
			base.Initialize (parameters);
		}

		public override void DeInitialize ()
		{
			Debug.Log ("MenuManager::DeInitialize()");
			base.DeInitialize ();
		}
	}
}
