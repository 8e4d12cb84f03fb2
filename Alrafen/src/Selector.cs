/*
 * Runs children in order after its own expression passes and returns Success at the first child
 * that succeeds, skipping children marked Done. If the expression fails, or every child fails, it
 * returns Failure, resetting all child statuses to Ready in the second case; with no children it
 * always fails.
 */
using UnityEngine;
using Alrafen;

namespace Alrafen
{
	public class Selector : BehaviourTask
	{
        public override RunResult Run(Blackboard blackboard)
        {
            if (base.Run(blackboard) == RunResult.Success)
            {
                status = TaskStatus.Running;
                
                foreach (BehaviourTask child in children)
                {
                    if (child.Status != TaskStatus.Done && child.Run(blackboard) == RunResult.Success)
                    {
                        status = TaskStatus.Ready;

                        return RunResult.Success;
                    }
                }

                // Reset the status of the children nodes.
                foreach (BehaviourTask child in children)
                {
                    child.Status = TaskStatus.Ready;
                }

                status = TaskStatus.Ready;
            }

            return RunResult.Failure;
        }
    }
}
