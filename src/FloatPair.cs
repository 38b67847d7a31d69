/// <summary>
/// A min/max pair of floats, set in the inspector.
/// </summary>
[System.Serializable]
public struct FloatPair
{
	public float min;
	public float max;

	public FloatPair(float p_min, float p_max)
	{
		min = p_min;
		max = p_max;
	}
}
