// Stand-in for the headset maker's Unity plug-in and the headset: the headset's current readings,
// set by the host and tests (not part of the plug-in's API).
public static class ThinkGearDevice
{
	public static bool Streaming { get; internal set; }
	// 0 = good contact, 200 = no headset on the head.
	public static int PoorSignal = 200, Attention, Meditation, Raw;
	// A blink: raised once on the controller's next frame while streaming, then cleared.
	public static int Blink;
	public static float Delta, Theta, LowAlpha, HighAlpha, LowBeta, HighBeta, LowGamma, HighGamma;
	// While PoorSignal < 200, every other second sends attention and meditation Wobble higher
	// (lower at the top of 0-100), as a worn headset's readings never hold still. 0 (the default)
	// sends them as set, so readings that stop changing read as a headset turned off.
	public static int Wobble;

	public static void Reset()
	{
		Streaming = false; PoorSignal = 200; Attention = Meditation = Raw = Blink = Wobble = 0;
		Delta = Theta = LowAlpha = HighAlpha = LowBeta = HighBeta = LowGamma = HighGamma = 0;
	}
}
