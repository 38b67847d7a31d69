using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does (its scene builders and commands), on a fresh save folder.
public static class TestGame
{
	public static string DataDir { get; private set; }

	// A new run of the program on a fresh save folder; p_keepData restarts on the same folder.
	public static void Start(string p_scene = "DeviceCheckScreen", bool p_keepData = false)
	{
		if (!p_keepData || DataDir == null)
		{
			DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataDir);
		}
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		ThinkGearDevice.Reset();
		// A worn headset: readings that never hold still, so held values don't read as switched off.
		ThinkGearDevice.Wobble = 1;
		Scenes.Register();
		Engine.LoadScene(p_scene);
		// The device check brings the headset's reader in and starts its stream; later scenes find them.
		if (p_scene != "DeviceCheckScreen") { UnityThinkGear.StartStream(); _ = ThinkGearData.Instance; }
	}

	// Runs host commands; returns what they printed.
	public static string Do(params string[] p_commands)
	{
		var l_out = new StringWriter();
		foreach (string l_c in p_commands) Commands.Execute(l_c, l_out);
		return l_out.ToString();
	}
}
