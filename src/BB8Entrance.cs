/*
 * Plays the "MoveToBreak_1" gameplay clip through SoundManager.instance whenever its animator
 * state is entered.
 */
using UnityEngine;

public class BB8Entrance : StateMachineBehaviour {

	public BB8Entrance() : base() {}

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		SoundManager.instance.PlayGameplayClipAtName("MoveToBreak_1", 0f, 1f, 1f, false, 0, true);
	}
}
