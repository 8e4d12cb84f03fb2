/*
 * A sequence with the same event hookup as EventSelector: Init listens for "On" plus each child's
 * name, and the first such notification marks that child. Run runs children in order and fails at
 * the first failure; if a mark appears the scan stops, statuses are reset and the marked child
 * runs, its failure failing the sequence. Unlike EventSelector, the mark is kept when the
 * expression or a scanned child fails, so it carries into the next Run.
 */
using UnityEngine;
using System.Xml;
using Alrafen;

namespace Alrafen
{
    public class EventSequence : BehaviourTask
    {
        private BehaviourTask _childEventToRun;  // Stores the child that should be executed.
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
                // Kept so DeInit removes the exact delegate that was added.
                _listeners[child] = listener;
            }
        }

        public override void DeInit()
        {
            base.DeInit();

            foreach (BehaviourTask child in children)
            {
                Notifications.RemoveListener("On" + child.Name, _listeners[child]);
            }
        }

        public override RunResult Run(Blackboard blackboard)
        {
            if (base.Run(blackboard) == RunResult.Failure)
            {
                return RunResult.Failure;
            }

            status = TaskStatus.Running;

            foreach (BehaviourTask child in children)
            {
                // Children after this point are not run this time: with A, B, C where A fires
                // "OnC", C runs next and B is skipped, and Success follows if C succeeds.
                if (_childEventToRun != null)
                {
                    break;
                }

                // Unlike the selectors, Done status is not checked here.
                if (child.Run(blackboard) == RunResult.Failure)
                {
                    status = TaskStatus.Ready;

                    return RunResult.Failure;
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
                
                // The marked child's failure fails the whole sequence even though all scanned
                // children passed.
                if (child.Run(blackboard) == RunResult.Failure)
                {
                    status = TaskStatus.Ready;
                    return RunResult.Failure;
                }

                child.Status = TaskStatus.Ready;
            }

            status = TaskStatus.Ready;

            return RunResult.Success;
        }
    }
}
