/*
 * Clears the animator's Trampolin flag, which Boost sets, when leaving the attached state.
 */
using UnityEngine;

public class DisableAnimation : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Trampolin", false);
	}
}
