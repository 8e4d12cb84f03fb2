/*
 * Runs children in order after its own expression passes and returns Failure at the first failing
 * child, leaving later children unrun. It returns Success only when every child succeeds, then
 * resets all child statuses to Ready; with no children and a passing expression it succeeds.
 */
using UnityEngine;
using Alrafen;

namespace Alrafen
{
    public class Sequence : BehaviourTask
    {
        public override RunResult Run(Blackboard blackboard)
        {
            if (base.Run(blackboard) == RunResult.Failure)
            {
                return RunResult.Failure;
            }

            status = TaskStatus.Running;

            foreach (BehaviourTask child in children)
            {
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

            status = TaskStatus.Ready;

            return RunResult.Success;
        }
    }
}
