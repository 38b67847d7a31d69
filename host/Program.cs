using System;
using UnityEngine.StandIn;

// The start: builds the scenes, loads the first one and runs commands from standard input.
public static class Program {
	public static void Main() {
		Scenes.Register();
		Engine.LoadScene("DeviceCheckScreen");
		string l_line;
		while ((l_line = Console.ReadLine()) != null && Commands.Execute(l_line, Console.Out)) { }
	}
}
