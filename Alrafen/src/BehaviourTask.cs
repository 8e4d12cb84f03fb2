using System.Xml;
using UnityEngine;

namespace Alrafen
{
	/// <summary>
	/// Base of every tree node. Subclasses are created by name through the manager's factory, then
	/// Parent is set, Setup runs, and Init runs once the whole tree is built.
	/// </summary>
	public abstract class BehaviourTask
	{
		/// <summary>
		/// Gets or sets the parent game object.
		/// </summary>
		/// <value>The parent game object.</value>
		public GameObject Parent 
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;

                // Assigning the parent also caches its BehaviourTree component, which Run needs
                // for debug output. A null parent leaves the old cached tree in place.
                if( parent != null )
                {
                    behaviourTree = parent.GetComponent<BehaviourTree>();
                }
			}
		}

		/// <summary>
		/// Gets or sets the name of the behaviour.
		/// </summary>
		/// <value>The name.</value>
		public string Name { 
			get; 
			protected set; }

		/// <summary>
		/// Gets or sets the value of the behaviour.
		/// </summary>
		/// <value>The value.</value>
		public string Value { 
			get; 
			protected set;}

		/// <summary>
		/// Gets the children of the behaviour.
		/// </summary>
		/// <value>The children.</value>
		public System.Collections.Generic.List<BehaviourTask> Children {
			get {
				return children;
			}
		}

        /// <summary>
        /// Gets or sets the status of the task.
        /// </summary>
        public TaskStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

		/// <summary>
		/// The parent behaviour tree game object.
		/// </summary>
		protected GameObject parent;

		/// <summary>
		/// The parent behaviour tree.
		/// </summary>
		protected BehaviourTree behaviourTree;
		
		/// <summary>
		/// The expression.
		/// </summary>
		protected string expression = string.Empty;

		/// <summary>
		/// The children list.
		/// </summary>
		protected System.Collections.Generic.List<BehaviourTask> children = new System.Collections.Generic.List<BehaviourTask> ();
        
        /// <summary>
        /// The current status of the task.
        /// </summary>
        protected TaskStatus status = TaskStatus.Ready;


        /// <summary>
        /// Setup the task from the specified XML node.
        /// </summary>
        /// <param name='node'>The XmlNode to use.</param>
        public virtual void Setup(XmlNode node) 
		{
			// An empty name or expression counts as missing. An empty value is kept, since an event
			// sends it as a notification name.
			if (node.Attributes["name"] != null && node.Attributes["name"].Value != string.Empty)
			{
				Name = node.Attributes["name"].Value;
			}
			else
			{
                // With no name attribute, the task falls back to the type's ToString text. Event
                // nodes build their listener names from this name.
                Name = ToString();
			}

			if (node.Attributes["expression"] != null && node.Attributes["expression"].Value != string.Empty) 
			{
				expression = node.Attributes["expression"].Value;
			}
		
			if (node.Attributes["value"] != null && node.Attributes["value"].Name != string.Empty)
			{
				Value = node.Attributes["value"].Value;
			}

        }

		/// <summary>
		/// Init this instance.
		/// </summary>
		public virtual void Init()
		{

		}

		public virtual void DeInit()
		{

		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public virtual void Reset()
		{
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		public virtual void OnEnable()
		{

		}

		/// <summary>
		/// Raises the disable event.
		/// </summary>
		public virtual void OnDisable()
		{
			
		}

		/// <summary>
		/// Run the specified blackboard.
		/// </summary>
		/// <param name='blackboard'>The blackboard to use.</param>
		public virtual RunResult Run(Blackboard blackboard)
		{
            // In debug mode a task named "root" clears the tree's debug text, so each frame's
            // trace starts fresh, provided the root node carries that name.
            if (Game.DebugMode)
            {
                if (Name.Equals("root", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    behaviourTree.DebugInfo.Length = 0;
                }

                behaviourTree.DebugInfo.AppendLine("Behaviour: " + Name);
            }

          // A node with no expression always passes. Otherwise the blackboard result gates the
          // node, and assignments always count as success.
          if (string.IsNullOrEmpty(expression))
          {
              return RunResult.Success;
          }

          if (!blackboard.Evaluate(expression))
          {
              return RunResult.Failure;
          }

          return RunResult.Success;
		}

        /// <summary>
        /// Returns the child so the caller can keep configuring it. Duplicate children are not
        /// rejected.
        /// </summary>
        public BehaviourTask AddChild(BehaviourTask child)
        {
            children.Add(child);
            return child;
        }
    };
}
