/*
 * Animator state behaviour that, on each update, raises the animated object's z by 0.025 in
 * animBirdFly and lowers it by 0.005 in animBirdSlide.
 */
using UnityEngine;

public class FlyState : StateMachineBehaviour {

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("animBirdFly"))
        {
            animator.gameObject.transform.position += new Vector3(0, 0, 0.025f);
        }
        else if (stateInfo.IsName("animBirdSlide"))
        {
            Vector3 forward = animator.gameObject.transform.up;
            animator.gameObject.transform.position += new Vector3(0, 0, -0.005f);
        }
    }
}
