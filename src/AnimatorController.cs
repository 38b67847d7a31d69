using UnityEngine;

/// <summary>
/// Plays named states and sets layer weights on the Animator of its own object.
/// </summary>
public class AnimatorController : MonoBehaviour
{
	private Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Blends from the current state into p_stateName over p_fadeTime seconds.
	/// </summary>
	public void PlayAnimation(string p_stateName, float p_fadeTime)
	{
		m_animator.CrossFade(p_stateName, p_fadeTime);
	}

	/// <summary>
	/// 0 turns the layer off, 1 plays it fully over the layers below.
	/// </summary>
	public void SetLayerWeight(int p_layer, float p_weight)
	{
		m_animator.SetLayerWeight(p_layer, p_weight);
	}
}
