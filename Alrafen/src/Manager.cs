/*
 * Base component for managers: Unity's Awake and Start always reach ManagerAwake and ManagerStart,
 * while the update, late update, fixed update, GUI, post render, pause and quit callbacks reach
 * their hooks only between Initialize and DeInitialize. Overrides of Initialize and DeInitialize
 * must call the base versions, since only they set the flag these callbacks test. Destroying an
 * initialized manager calls DeInitialize by itself.
 */
using UnityEngine;

namespace Alrafen
{
	public abstract class Manager : MonoBehaviour
	{
		private bool initialized = false;

		public bool Initialized
		{
			get { return initialized; }
			private set { initialized = value; }
		}

		public string Name{ get; set; }

		public virtual void Initialize (params object[] parameters)
		{
			Initialized = true;
		}

		public virtual void DeInitialize()
		{
			Initialized = false;
		}

		protected virtual void ManagerAwake()
		{

		}

        protected virtual void ManagerStart()
		{

		}

        protected virtual void ManagerUpdate()
		{

		}

        protected virtual void ManagerLateUpdate()
		{

		}

        protected virtual void ManagerFixedUpdate()
		{

		}

        protected virtual void ManagerOnGUI()
		{

		}

        protected virtual void ManagerPause(bool paused)
		{

		}

        protected virtual void ManagerQuit()
		{

		}

		protected virtual void PostRender()
		{

		}
		
#region Unity functions
		/// <summary>
		/// Runs ManagerAwake whether or not Initialize has been called.
		/// </summary>
		protected void Awake() {
            ManagerAwake();
		}

		protected void Start() {
            ManagerStart();
		}

		/// <summary>
		/// Lets teardown such as BehaviourTreeManager clearing its factory happen when the object
		/// is destroyed without an explicit DeInitialize.
		/// </summary>
		void OnDestroy() {
			if (initialized)
			{
				DeInitialize();
			}
		}

        protected void OnApplicationPause(bool paused)
        {
            if (initialized)
            {
                ManagerPause(paused);
            }
        }

        void OnApplicationQuit()
        {
            if (initialized)
            {
                ManagerQuit();
            }
        }

        protected void Update() {
            if (initialized)
            {
                ManagerUpdate();
            }
		}

        protected void LateUpdate() {
			if (initialized)
			{
                ManagerLateUpdate();
            }
		}

        protected void FixedUpdate() {
            if (initialized)
            {
                ManagerFixedUpdate();
            }
        }

		/// <summary>
		/// Unity sends OnPostRender only to components on a camera's object, so PostRender runs
		/// only there.
		/// </summary>
		void OnPostRender() {
			if (initialized)
			{
				PostRender();
			}
		}

		void OnGUI() {
			if (initialized)
			{
				ManagerOnGUI();
			}
		}
#endregion
	}
}
