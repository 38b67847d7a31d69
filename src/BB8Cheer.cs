/*
 * Plays the "Cheer_1" gameplay clip through SoundManager.instance whenever its animator state is
 * entered.
 */
using UnityEngine;

public class BB8Cheer : StateMachineBehaviour {

	public BB8Cheer() : base() {}

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		SoundManager.instance.PlayGameplayClipAtName("Cheer_1", 0.5f, 1,1, false, 0, true);

	}
}
