using UnityEngine;

/// <summary>
/// Drives scene objects from Animator states. Entering animStars notifies the Bridge component on
/// the same object.
/// </summary>
public class DefaultState : StateMachineBehaviour {

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if (stateInfo.IsName ("animStars")) {
			animator.gameObject.GetComponent<Bridge> ().OnEnterStarsState ();
		}
	}

	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// Moves a fixed 0.025 units along world z per state update, so the distance covered
		// depends on the frame count rather than on time.
		if (stateInfo.IsName ("animBirdFly")) {
			animator.gameObject.transform.position += new Vector3(0,0,0.025f);
		} else if (stateInfo.IsName ("animBirdSlide")) {
			Vector3 up = animator.gameObject.transform.up;
			// Slides back along z by 0.005 per update.
			animator.gameObject.transform.position += new Vector3(0,0,-0.005f);
		}
	}

	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
	}
}
