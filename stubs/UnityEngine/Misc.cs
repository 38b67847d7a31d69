// Stand-in for the Unity engine: Debug, editor attributes, immediate-mode GUI (no pixels: keeps the texts that the last frame's OnGUI drew).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		static bool Verbose { get { return Environment.GetEnvironmentVariable("GAME_LOG") == "1"; } }
		/// <summary>
		/// Prints only when the GAME_LOG environment variable is "1"; Unity's Debug.Log always
		/// logs.
		/// </summary>
		public static void Log(object message) { if (Verbose) Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public static class GUI
	{
		public static Color color = Color.white;
		/// <summary>Stand-in only: the button texts and labels of the last frame's OnGUI, in drawing order.</summary>
		public static readonly List<string> drawn = new List<string>();
		/// <summary>
		/// Always false in this stub, so no press reaches the caller; in Unity it is true on the
		/// frame of a click.
		/// </summary>
		public static bool Button(Rect position, string text) { drawn.Add(text); return false; }
	}

	public static class GUILayout
	{
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void Label(string text) { GUI.drawn.Add(text); }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
