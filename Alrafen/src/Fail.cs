/*
 * Returns Failure on every run without evaluating its expression, so a parent sequence stops at
 * it.
 */
using UnityEngine;
using System.Xml;
using Alrafen;

namespace Alrafen
{
	public class Fail : BehaviourTask
	{
        public override void Setup(XmlNode node)
        {
            base.Setup(node);
        }

        public override RunResult Run(Blackboard blackboard)
        {
            return RunResult.Failure;
        }
    }
}
