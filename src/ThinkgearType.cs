/// <summary>
/// Selects between two readings, Meditation and Attention, with Meditation at zero.
/// </summary>
public enum ThinkgearType
{
	Meditation,
	Attention
}
