/*
 * Fires the parameterless notification named by its value attribute, then always returns Failure
 * so a parent selector moves on to its next child.
 */
using UnityEngine;
using System.Xml;
using Alrafen;

namespace Alrafen
{
	public class Event : BehaviourTask
	{
        public override void Setup(XmlNode node)
        {
            base.Setup(node);
        }

        public override RunResult Run(Blackboard blackboard)
        {
            Debug.Log("Sending event " + Value);
            Notifications.Invoke(Value);

            return RunResult.Failure;
        }
    }
}
