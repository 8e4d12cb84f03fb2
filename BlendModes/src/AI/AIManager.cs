/*
 * A behaviour tree manager that logs when it is initialized and deinitialized, passing each call
 * and its parameters to its base.
 */
using UnityEngine;

namespace AI
{
	public class AIManager : Alrafen.BehaviourTreeManager
	{
		public AIManager ()
		{
		}

		public override void Initialize (params object[] parameters)
		{
			Debug.Log ("AIManager::Initialize()");
			base.Initialize (parameters);

		}


		public override void DeInitialize ()
		{
			Debug.Log ("AIManager::DeInitialize()");
			base.DeInitialize ();

		}
	}
}
