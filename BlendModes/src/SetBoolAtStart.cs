using UnityEngine;

/// <summary>
/// Sets the configured Animator bool each time the state it is attached to is entered.
/// </summary>
public class SetBoolAtStart : StateMachineBehaviour {
    public string parameterName;

    public bool parameterValue;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetBool(parameterName, parameterValue);
    }
}
