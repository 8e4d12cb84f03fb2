/*
 * Logs when it starts and stops, then hands each call on to the base Manager unchanged.
 */
using UnityEngine;

namespace SceneLoader
{
	public class SceneLoaderManager : Alrafen.Manager
	{
		public override void Initialize (params object[] parameters)
		{
			Debug.Log ("SceneLoaderManager::Initialize()");
			base.Initialize (parameters);
		}

		public override void DeInitialize ()
		{
			Debug.Log ("SceneLoaderManager::DeInitialize()");
			base.DeInitialize ();
		}
	}
}
