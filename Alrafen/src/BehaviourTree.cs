using System;
using System.Text;
using System.Xml;
using UnityEngine;

namespace Alrafen
{
    /// <summary>
    /// Loads an XML tree once and runs its root every LateUpdate against the global blackboard.
    /// </summary>
    [AddComponentMenu("Alrafen/Managers/AI/Components/Behaviour Tree")]
    public class BehaviourTree : MonoBehaviour 
	{
		/// <summary>
		/// Gets or sets the debug info.
		/// </summary>
		/// <value>The debug info.</value>
	    public StringBuilder DebugInfo 
		{ 
			get { return _debugInfo; } 
			// The setter ignores its value, so the builder can never be replaced, only cleared or
			// appended to.
			protected set { }
		}
		
		/// <summary>
		/// The text asset assigned to the gameobject.
		/// </summary>
		public TextAsset textAsset;

		/// <summary>
		/// The sleep on start value.
		/// </summary>
		[SerializeField]
		bool _sleepOnStart;

		/// <summary>
		/// The root task of the tree.
		/// </summary>
		private BehaviourTask root = null;
		
		/// <summary>
		/// Initialized the tree.
		/// </summary>
		private bool started;

		/// <summary>
		/// The BehaviourTree manager.
		/// </summary>
		private BehaviourTreeManager _btManager = null;

		/// <summary>
		/// The debug info.
		/// </summary>
		private StringBuilder _debugInfo = new StringBuilder();

		/// <summary>
		/// The XML document.
		/// </summary>
		private XmlDocument _xmlDoc = new XmlDocument ();

		/// <summary>
		/// True if the text asset has been loaded.
		/// </summary>
		private bool _textAssetLoaded = false;

		/// <summary>
		/// Init this instance.
		/// </summary>
		protected void Start()
	    {
			if (textAsset == null)
			{
				DebugLog.LogError(gameObject + ": No behaviour assigned. Please correct and restart.");
				enabled = false;
				return;
			}    		

			// Prefetch the BehaviourTreeManager.
			_btManager = Game.GetManager<BehaviourTreeManager>();

            // Loading happens before the sleep check, so a tree that starts asleep is already
            // built and ready for when it is enabled.
            LoadFromString(textAsset.text);

            if (_sleepOnStart)
            {
                // Disabling inside Start fires OnDisable while started is still false, so the
                // tasks get no disable event here.
                enabled = false;
            }
			
			// Set last, so the enable, disable, reset and destroy hooks skip the tree until it is
			// fully loaded.
			started = true;
        }

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{
			if (started)
				ResetTasks(root);
		}

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected void OnEnable()
        {
			if (started)
				EnableTasks(root);
		}

        /// <summary>
		/// Raises the disable event.
		/// </summary>
        protected void OnDisable()
		{
			if (started)
				DisableTasks(root);
		}

		/// <summary>
		/// Raises the end frame event.
		/// </summary>
		protected void LateUpdate()
		{
            if (root != null)
            {
                // Runs every frame. The result is discarded, and each composite resets its own
                // child state.
                root.Run(Game.Blackboard);
            }
		}

		/// <summary>
		/// Loads behaviour tree from string.
		/// </summary>
		/// <param name="text">The text to parse.</param>
		private void LoadFromString(string text)
		{
			// Loads at most once per component. An empty string, or a second load after success,
			// is a silent no-op.
			if (text != string.Empty && !_textAssetLoaded)
			{
				// Prefetch the BehaviourTreeManager.
				if (_btManager == null)
				{
					_btManager = Game.GetManager<BehaviourTreeManager>();
				}

				// Malformed XML throws here and leaves _textAssetLoaded false.
				_xmlDoc.LoadXml (text);

				// The document element must be the behaviortree element itself; an XML declaration
				// or a leading comment before it is passed over.
				XmlNode rootNode = _xmlDoc.DocumentElement;
				if (rootNode != null && rootNode.Name.Equals("behaviortree")) 
				{
					XmlNodeList childNodeList = rootNode.ChildNodes;
					foreach (XmlNode childNode in childNodeList) 
					{
						// Every top-level child is passed the same root reference, so the first
						// valid element becomes the root and later ones become its children.
						ProcessChildNodes(childNode, ref root);
					}
				}

				// Init the children tasks of the root node.
				InitChildTasks(root);

				_textAssetLoaded = true;
			}
		}

        /// <summary>
		/// Use the text asset specified in the inspector to load the tree.
		/// </summary>
        public void LoadDefaultAsset()
        {
            if (textAsset == null)
            {
                Debug.LogError("BehaviourTree: The variable <color=red>textAsset</color> has not been assigned for " + gameObject.name + ".");
                return;
            }

            LoadFromString(textAsset.text);
        }

		/// <summary>
		/// Loads the tree from a file.
		/// </summary>
		/// <param name="filename">Filename.</param>
		void LoadFromFile(string filename)
		{
			// Throws if no TextAsset with this name exists in Resources.
			TextAsset t = (TextAsset)Resources.Load(filename, typeof(TextAsset));
			LoadFromString(t.text);
		}

		/// <summary>
		/// Processes the child nodes.
		/// </summary>
		/// <param name="node">Node.</param>
		/// <param name="task">Task.</param>
		private void ProcessChildNodes(XmlNode node, ref BehaviourTask task)
		{
			BehaviourTask subTask = null;

			// An unknown element is logged and skipped together with its whole subtree.
			if (_btManager.BehaviourTaskFactory.ContainsKey(node.Name))
			{
				subTask = _btManager.BehaviourTaskFactory[node.Name]();
			}
			else
			{
				DebugLog.LogError("BehaviourAction '" + node.Name + "' not found for " + gameObject.name + ".");
				return;
			}

			// Exclude Task nodes.
			if (subTask != null)
			{
                // The first task created becomes the root. Every later task attaches to the task
                // of its enclosing element.
                if (task == null)
                {
                    task = subTask;
                }
                else
                {
                    task.AddChild(subTask);
                }
                
				// Parent is set before Setup, so a Setup override can already use the owning
				// object and its tree.
				subTask.Parent = this.gameObject;
				subTask.Setup (node);
			}
			
			XmlNodeList childNodeList =	node.ChildNodes;
			foreach (XmlNode childNode in childNodeList)
			{				
				// subTask is passed by ref but is never null here, so children always attach to it
				// rather than replacing it.
				ProcessChildNodes(childNode, ref subTask);
			}
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected void OnDestroy()
		{
			if (started)
				DeInitChildTasks(root);
		}

		/// <summary>
		/// Inits the child tasks of a taks.
		/// </summary>
		/// <param name="parentTask">The parent task.</param>
		void InitChildTasks(BehaviourTask parentTask)
		{
			// Inits are done parent first, in pre-order. EventSelector and EventSequence need
			// their children's names, which Setup has already set, when they register listeners.
			if (parentTask == null)
			{
				DebugLog.LogError("InitChildTasks the parent tasks cannot be null");
				return;
			}

			parentTask.Init();

			foreach (BehaviourTask subTask in parentTask.Children)
			{
				InitChildTasks(subTask);
			}
		}

		/// <summary>
		/// Deinitializes the task and all the children ones chained. Called when the GameObject is destroyed.
		/// </summary>
		/// <param name="parentTask">The parent task.</param>
		void DeInitChildTasks(BehaviourTask parentTask)
		{
			if (parentTask == null)
			{
				DebugLog.LogError("DeInitChildTasks the parent tasks cannot be null");
				return;
			}
			
			parentTask.DeInit();

			foreach (BehaviourTask subTask in parentTask.Children)
			{
				DeInitChildTasks(subTask);
			}
		}

		/// <summary>
		/// Raises the enable event on a task and all its children ones chained.
		/// </summary>
		/// <param name="parentTask">The parent task.</param>
		void EnableTasks(BehaviourTask parentTask)
		{
			if (parentTask == null)
			{
				DebugLog.LogError("OnEnableTasks the parent tasks cannot be null");
				return;
			}

			parentTask.OnEnable();
			
			foreach (BehaviourTask subTask in parentTask.Children)
			{
				EnableTasks(subTask);
			}
		}

		/// <summary>
		/// Raises the disable event on a task and all its children ones chained.
		/// </summary>
		/// <param name="parentTask">The parent task.</param>
		void DisableTasks(BehaviourTask parentTask)
		{
			if (parentTask == null)
			{
				DebugLog.LogError("OnDisableTasks the parent tasks cannot be null");
				return;
			}

			parentTask.OnDisable();
			
			foreach (BehaviourTask subTask in parentTask.Children)
			{
				DisableTasks(subTask);
			}
		}

		/// <summary>
		/// Resets the tasks.
		/// </summary>
		/// <param name="parentTask">The parent task.</param>
		void ResetTasks(BehaviourTask parentTask)
		{
			if (parentTask == null)
			{
				DebugLog.LogError("ResetTasks the parent tasks cannot be null");
				return;
			}

			parentTask.Reset();
			
			foreach (BehaviourTask subTask in parentTask.Children)
			{
				ResetTasks(subTask);
			}
		}
    }
}
