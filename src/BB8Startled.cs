/*
 * Plays the "HeadSpin_1" gameplay clip through SoundManager.instance whenever its animator state
 * is entered.
 */
using UnityEngine;

public class BB8Startled : StateMachineBehaviour {

	public BB8Startled() : base() {}

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		SoundManager.instance.PlayGameplayClipAtName("HeadSpin_1", 0f, 1f, 1f, false, 0, true);
	}
}
