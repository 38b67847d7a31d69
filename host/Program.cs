using System;
using UnityEngine.StandIn;

// The start: builds the scenes, loads the first one and runs commands from standard input.
public static class Program {
	public static void Main() {
		Scenes.Register();
		Engine.LoadScene("DeviceCheckScreen");
		// The end of input quits as `quit` does.
		while (Commands.Execute(Console.ReadLine() ?? "quit", Console.Out)) { }
	}
}
