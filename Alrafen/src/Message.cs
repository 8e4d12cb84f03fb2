/*
 * Logs its value attribute with a "Msg: " prefix and always succeeds, without evaluating its
 * expression.
 */
using UnityEngine;
using System.Xml;
using Alrafen;

namespace Alrafen
{
	public class Message : BehaviourTask
	{
        public override void Setup(XmlNode node)
        {
            base.Setup(node);
        }

        public override RunResult Run(Blackboard blackboard)
        {
            Debug.Log("Msg: " + Value);

            return RunResult.Success;
        }
    }
}
