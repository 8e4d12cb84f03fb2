using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alrafen
{
	/// <summary>
	/// Base of the game's main component. It holds the managers, each on a GameObject of its own
	/// under the game's object, the game's Blackboard, and raises OnLevelLoaded for every scene load.
	/// </summary>
	public abstract class Game : MonoBehaviour
	{
		public static Game Instance { get; private set; }

		public static Blackboard Blackboard { get; private set; } = new Blackboard();

		public static bool DebugMode { get; set; }

		public event Callback<int> OnLevelLoaded;

		private static Dictionary<Type, Manager> managers = new Dictionary<Type, Manager>();

		protected abstract void Initialize();

		protected abstract void DeInitialize();

		protected void Awake()
		{
			Instance = this;
			SceneManager.sceneLoaded += SceneLoaded;
			Initialize();
			StartCoroutine(ClearBlackboard());
		}

		// The volatile variables last one frame: they are cleared once every tree has run.
		private IEnumerator ClearBlackboard()
		{
			while (true)
			{
				yield return new WaitForEndOfFrame();
				Blackboard.BlackboardLateUpdate();
			}
		}

		protected void OnDestroy()
		{
			SceneManager.sceneLoaded -= SceneLoaded;
			DeInitialize();
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private void SceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (OnLevelLoaded != null)
			{
				OnLevelLoaded(scene.buildIndex);
			}
		}

		public static T AddManager<T>(params object[] parameters) where T : Manager
		{
			T manager = GetManager<T>();
			if (manager != null && manager.GetType() == typeof(T))
			{
				return manager;
			}

			GameObject managerObject = new GameObject(typeof(T).Name);
			managerObject.transform.SetParent(Instance.transform);
			manager = managerObject.AddComponent<T>();
			managers[typeof(T)] = manager;
			manager.Initialize(parameters);
			return manager;
		}

		public static void RemoveManager<T>() where T : Manager
		{
			Manager manager;
			if (managers.TryGetValue(typeof(T), out manager))
			{
				managers.Remove(typeof(T));
				if (manager != null)
				{
					Destroy(manager.gameObject);
				}
			}
		}

		public static T GetManager<T>() where T : Manager
		{
			foreach (Manager manager in managers.Values)
			{
				if (manager != null && manager is T)
				{
					return (T)manager;
				}
			}
			return null;
		}
	}
}
