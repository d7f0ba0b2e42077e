using UnityEngine;

public class FBBZAnim_Test : StateMachineBehaviour {

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Blend rises over three loops of the state: at normalizedTime 1.5 it is 0.5.
        animator.SetFloat("Blend", stateInfo.normalizedTime / 3);
    }
}
