// Stand-in for the headset maker's Unity plug-in and the headset: the plug-in's static entry.
// Nothing arrives before StartStream; calling it again (the game does, to reconnect) changes nothing.
public static class UnityThinkGear
{
	public static void Init(bool p_useBluetooth) { }

	public static void StartStream() { ThinkGearDevice.Streaming = true; }
}
