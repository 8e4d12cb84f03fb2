/*
 * Keeps a table from XML element names to factory delegates, filled with the built-in task kinds
 * when the manager is initialized and emptied when it is deinitialized; BehaviourTree looks each
 * element name up here and calls the delegate to get a new task for every node.
 */
using UnityEngine;

namespace Alrafen
{
	public abstract class BehaviourTreeManager : Manager
	{
        public System.Collections.Generic.Dictionary<string, BehaviourTaskCreationMethod> BehaviourTaskFactory
        {
            get
            {
                return behaviourTaskFactory;
            }
        }

        private System.Collections.Generic.Dictionary<string, BehaviourTaskCreationMethod> behaviourTaskFactory = new System.Collections.Generic.Dictionary<string, BehaviourTaskCreationMethod>();

        /// <summary>
        /// Calls the base first so Initialized becomes true, then registers the seven built-in
        /// names; XML element names must match them exactly, case included, since the dictionary
        /// uses the default string comparer.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            base.Initialize(parameters);

            Debug.Log("BehaviourTreeManager::Initialize()");

            // Each delegate builds a new instance, so tasks parsed for different trees never share
            // fields.
            RegisterBehaviourTask("selector", () => new Selector());
			RegisterBehaviourTask("sequence", () => new Sequence());

            RegisterBehaviourTask("eventSelector", () => new EventSelector());
            RegisterBehaviourTask("eventSequence", () => new EventSequence());

            RegisterBehaviourTask("message", () => new Message());
            RegisterBehaviourTask("event", () => new Event());
            RegisterBehaviourTask("fail", () => new Fail());

        }

        public override void DeInitialize()
        {
            Debug.Log("BehaviourTreeManager::DeInitialize()");
            // Clearing lets a later Initialize register the built-in names again without Add
            // throwing on duplicates.
            behaviourTaskFactory.Clear();
            base.DeInitialize();
        }

        public void RegisterBehaviourTask(string taskName, BehaviourTaskCreationMethod taskCreationMethod)
        {
            // Dictionary.Add throws on a name already present, so replacing a built-in kind needs
            // UnregisterBehaviourTask first.
            behaviourTaskFactory.Add(taskName, taskCreationMethod);
        }

        public void UnregisterBehaviourTask(string taskName)
        {
            // Remove on an unknown name returns false and changes nothing.
            behaviourTaskFactory.Remove(taskName);
        }

        public delegate BehaviourTask BehaviourTaskCreationMethod();

    }
}
