/*
 * A selector whose children can also be picked by notifications: Init subscribes to "On" plus each
 * child's name, and the first such notification marks that child. Run scans children in order like
 * a plain selector until one succeeds or a mark appears, then resets child statuses and runs the
 * marked child once; for example an Event child with value "OnAttack" marks the child named
 * "Attack". The mark is cleared on every path out of Run, so only notifications arriving before or
 * during a Run count.
 */
using UnityEngine;
using System.Xml;
using Alrafen;

namespace Alrafen
{
	public class EventSelector : BehaviourTask
	{
        private BehaviourTask _childEventToRun;  // Stores the child that should be executed.
        /// <summary>
        /// Keeps each child's own delegate so DeInit can unsubscribe that same instance; a newly
        /// built lambda would not match in Delegate.Remove.
        /// </summary>
        private System.Collections.Generic.Dictionary<BehaviourTask, Callback> _listeners = new System.Collections.Generic.Dictionary<BehaviourTask, Callback>();

        public override void Setup(XmlNode node)
        {
            base.Setup(node);

            _childEventToRun = null;
        }

        public override void Init()
        {
            base.Init();

            foreach( BehaviourTask child in children )
            {
                // Children sharing a name share one event, and the listener added first wins
                // because each listener only fills an empty mark.
                string eventType = "On" + child.Name;
                Callback listener = null;
                listener = () =>
                {
                    if(_childEventToRun == null)
                    {
                        _childEventToRun = child;
                    }
                };

                Notifications.AddListener(eventType, listener);
                _listeners[child] = listener;
            }
        }

        public override void DeInit()
        {
            base.DeInit();

            foreach (BehaviourTask child in children)
            {
                string eventType = "On" + child.Name;
                // Only this selector's own listener goes; other trees keep theirs.
                Notifications.RemoveListener(eventType, _listeners[child]);
            }
        }

        public override RunResult Run(Blackboard blackboard)
        {
            // If this selector's expression fails, no child runs and Failure is returned.
            if (base.Run(blackboard) == RunResult.Success)
            {
                status = TaskStatus.Running;

                foreach (BehaviourTask child in children)
                {
                    // A mark set earlier or by the child just run stops the scan, and the marked
                    // child runs below instead.
                    if (_childEventToRun != null)
                    {
                        break;
                    }

                    // Children marked Done are skipped; the first success clears any pending mark
                    // and ends this Run.
                    if (child.Status != TaskStatus.Done && child.Run(blackboard) == RunResult.Success)
                    {
                        status = TaskStatus.Ready;
                        _childEventToRun = null;

                        return RunResult.Success;
                    }
                }

                // Reset the status of the children nodes.
                foreach (BehaviourTask child in children)
                {
                    child.Status = TaskStatus.Ready;
                }

                // Now we can execute the child event if any.
                if (_childEventToRun != null)
                {
                    BehaviourTask child = _childEventToRun;
                    _childEventToRun = null;

                    // Statuses were just reset to Ready, so the marked child runs even if it
                    // already failed in the scan.
                    if (child.Status != TaskStatus.Done && child.Run(blackboard) == RunResult.Success)
                    {
                        status = TaskStatus.Ready;
                        return RunResult.Success;
                    }

                    child.Status = TaskStatus.Ready;
                }

                status = TaskStatus.Ready;
            }

            // Also reached when the expression fails, so a mark received while the expression is
            // false is dropped.
            _childEventToRun = null;
            return RunResult.Failure;
        }
    }
}
