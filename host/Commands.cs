/*
 * Runs text commands against the simulated game and writes one reply line per command. Execute
 * splits each line into a verb and its argument, feeds touches, keys, sensor values or method
 * calls into the engine, and advances it through Frames or Touch, both stepping Engine.Step by the
 * fixed Frame. Press finds a scene component and its public method by name, checks any button
 * wired to that method, and converts the argument with Convert. Show prints the visible scene,
 * using Tree, Faded and Hidden to skip inactive or fully transparent parts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The host's commands, one a line (see Execute); tests drive the same ones.
public static class Commands {
	/// <summary>
	/// Fixed simulated frame length. For example, "wait 0.5" becomes round(0.5 / (1/30)) = 15
	/// frames.
	/// </summary>
	public const float Frame = 1f / 30f;
	/// <summary>
	/// Tree prints root objects at depth 0 and their children at depth 1; anything deeper is only
	/// counted.
	/// </summary>
	const int MaxDepth = 1;

	// Runs one command and prints a one-line ack ("ok <command> (t=<simulated s>)" or "error: ...");
	// `show` prints the scene before its ack. Returns false on quit.
	public static bool Execute(string p_line, TextWriter p_out) {
		string l_line = p_line.Trim();
		// The verb is the first space-separated word. The argument is the rest of the trimmed
		// line, with its inner spacing kept.
		string[] l_w = l_line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A blank line is skipped and gets no reply.
		if (l_w.Length == 0) return true;
		string l_arg = l_line.Substring(l_w[0].Length).Trim();
		// The error count taken here lets the reply report only the script errors this command
		// raised.
		int l_errors = Engine.Errors.Count;
		try {
			switch (l_w[0]) {
				case "wait": Frames((int)Math.Round(float.Parse(l_arg, CultureInfo.InvariantCulture) / Frame)); break;
				// A tap presses and releases at the centre, one frame each, then runs three frames
				// to settle.
				case "tap": Touch(TouchPhase.Began, Vector2.zero); Touch(TouchPhase.Ended, Vector2.zero); Frames(3); break;
				case "swipe":
					if (l_arg != "left" && l_arg != "right") throw new ArgumentException("swipe left|right");
					Vector2 l_step = new Vector2(l_arg == "left" ? -50 : 50, 0);
					// A swipe is ten touch frames. For "left" the finger starts at x +200, moves
					// through +150 down to -200 in 50 px steps (each with delta -50), and lifts at
					// -200.
					Touch(TouchPhase.Began, -4 * l_step);
					for (int l_i = 1; l_i <= 8; l_i++) Touch(TouchPhase.Moved, (l_i - 4) * l_step, l_step);
					Touch(TouchPhase.Ended, 4 * l_step);
					Frames(3);
					break;
				case "press":
					// The target is the second word. Anything after it is the method argument;
					// with nothing there the argument is null, so Press looks for a parameterless
					// method.
					string l_target = l_w.Length > 1 ? l_w[1] : "";
					string l_parg = l_arg.Substring(l_target.Length).Trim();
					Press(l_target, l_parg.Length > 0 ? l_parg : null);
					Frames(3);
					break;
				case "type":
					InputField l_field = InputField.focused;
					if (l_field == null) throw new InvalidOperationException("no active input field");
					// The text is taken from the untrimmed line so its spaces are kept. If nothing
					// follows the verb, the match fails and the field is set to an empty string.
					l_field.text = System.Text.RegularExpressions.Regex.Match(p_line, "^\\s*type (.*)$").Groups[1].Value;
					Frames(1);
					break;
				// Sensor values are only stored here; they take effect on the next command that
				// steps the engine.
				case "attention": ThinkGearDevice.Attention = int.Parse(l_arg); break;
				case "meditation": ThinkGearDevice.Meditation = int.Parse(l_arg); break;
				case "signal": ThinkGearDevice.PoorSignal = int.Parse(l_arg); break;
				case "blink": ThinkGearDevice.Blink = int.Parse(l_arg); break;
				// Key and orientation names are matched without regard to case.
				case "key": InputFeed.Key = (KeyCode)Enum.Parse(typeof(KeyCode), l_arg, true); Frames(3); break;
				case "orientation": InputFeed.Orientation = (DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), l_arg, true); break;
				case "background":
					// The pause is switched on, the real sleep runs, and then it is switched off,
					// matching the order of Unity's pause callbacks.
					Engine.ForRunning("OnApplicationPause", true);
					// The game times the pause on the wall clock (DateTime.Now), so that time really passes.
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(float.Parse(l_arg, CultureInfo.InvariantCulture)));
					Engine.ForRunning("OnApplicationPause", false);
					Frames(3);
					break;
				case "show": Show(p_out); break;
				// As Unity quits: PlayerPrefs are saved (no script here has OnApplicationQuit).
				case "quit": PlayerPrefs.Save(); p_out.WriteLine("ok quit"); return false;
				// An unknown verb writes an error and the host keeps running.
				default: p_out.WriteLine("error: unknown command " + l_w[0]); return true;
			}
			p_out.WriteLine("ok " + l_line + " (t=" + Time.realtimeSinceStartup.ToString("0.00", CultureInfo.InvariantCulture) + ")"
				+ (Engine.Errors.Count > l_errors ? " [" + (Engine.Errors.Count - l_errors) + " script error(s), see stderr]" : ""));
		} catch (Exception e) {
			// Invoke wraps exceptions thrown by the called method, so it is unwrapped to report
			// the game's own exception. Any exception fails only this command; the host goes on.
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			p_out.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		return true;
	}

	public static void Frames(int p_count) {
		for (int l_i = 0; l_i < p_count; l_i++) Engine.Step(Frame);
	}

	// One frame of finger 0 at the screen centre plus p_offset.
	static void Touch(TouchPhase p_phase, Vector2 p_offset, Vector2 p_delta = default(Vector2)) {
		// Positions are in pixels relative to the screen centre.
		InputFeed.SetTouch(p_phase, new Vector2(Screen.width / 2f, Screen.height / 2f) + p_offset, p_delta);
		Engine.Step(Frame);
	}

	// Calls a public method on the scene's component of that type name (active ones first), as a
	// button wired in the scene would; refused while the button wired to it is disabled or inactive.
	static void Press(string p_target, string p_arg) {
		// The method name is the part after the last dot; everything before it must equal the
		// component's type name without a namespace.
		int l_dot = p_target.LastIndexOf('.');
		if (l_dot < 0) throw new ArgumentException("press <Component>.<Method> [arg]");
		string l_type = p_target.Substring(0, l_dot), l_name = p_target.Substring(l_dot + 1);
		// OrderBy keeps scene order within each group, so the first active match wins, falling
		// back to the first inactive one.
		Component l_comp = Engine.SceneObjects.SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == l_type)
			.OrderBy(c => (c is Behaviour l_b ? l_b.isActiveAndEnabled : c.gameObject.activeInHierarchy) ? 0 : 1).FirstOrDefault();
		if (l_comp == null) throw new ArgumentException("no " + l_type + " in the scene");
		int l_count = p_arg == null ? 0 : 1;
		// Overloads are distinguished only by parameter count, zero or one; the first public
		// instance method matching name and count is called.
		MethodInfo l_m = l_comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == l_name && m.GetParameters().Length == l_count);
		if (l_m == null) throw new ArgumentException("no public " + l_type + "." + l_name + " with " + l_count + " parameter(s)");
		// Only the first button whose persistent onClick entries target this component and method
		// is checked. Methods that no button wires are always callable.
		Button l_button = Engine.SceneObjects.SelectMany(g => g.GetComponents<Button>()).FirstOrDefault(b => Enumerable.Range(0, b.onClick.GetPersistentEventCount())
			.Any(i => b.onClick.GetPersistentTarget(i) == l_comp && b.onClick.GetPersistentMethodName(i) == l_name));
		if (l_button != null && !(l_button.interactable && l_button.isActiveAndEnabled)) throw new InvalidOperationException("\"" + l_button.name + "\" is disabled");
		l_m.Invoke(l_comp, l_count == 0 ? null : new[] { Convert(p_arg, l_m.GetParameters()[0].ParameterType) });
	}

	// int, float, bool, string, enum (name or number), or a scene object/component by object name.
	static object Convert(string p_arg, Type p_type) {
		// Enums accept names in any case or numbers. An object name that Find cannot resolve
		// yields a null argument.
		if (p_type.IsEnum) return Enum.Parse(p_type, p_arg, true);
		if (p_type == typeof(GameObject)) return GameObject.Find(p_arg);
		if (typeof(Component).IsAssignableFrom(p_type)) return GameObject.Find(p_arg)?.GetComponent(p_type);
		// Invariant culture means "0.5" parses the same on every machine locale.
		return System.Convert.ChangeType(p_arg, p_type, CultureInfo.InvariantCulture);
	}

	// The scene name, active objects (faded-out panels left out), visible texts, disabled buttons and
	// input fields, fills the game set, sounding audio, the hologram's rendering, OnGUI texts, minigame
	// and player.
	static void Show(TextWriter p_out) {
		p_out.WriteLine("scene " + Engine.CurrentScene);
		// Only root objects start a tree; "__placeholders" and faded roots are left out.
		foreach (GameObject l_go in Engine.SceneObjects)
			if (l_go.transform.parent == null && l_go.activeSelf && !Faded(l_go.transform) && l_go.name != "__placeholders") Tree(l_go.transform, 0, p_out);
		// Identical strings are printed once, and newlines are escaped to keep one line per entry.
		foreach (string l_text in UnityEngine.Object.FindObjectsOfType<Text>()
			.Where(t => !string.IsNullOrEmpty(t.text) && t.enabled && !Hidden(t.transform)).Select(t => t.text).Distinct())
			p_out.WriteLine("text \"" + l_text.Replace("\n", "\\n") + "\"");
		foreach (Selectable l_s in UnityEngine.Object.FindObjectsOfType<Selectable>().Where(s => !s.interactable && s.enabled && !Hidden(s.transform)))
			p_out.WriteLine("disabled \"" + l_s.name + "\"");
		foreach (Image l_image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.fillSet && i.enabled && !Hidden(i.transform)))
			p_out.WriteLine("fill \"" + l_image.name + "\" " + l_image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
		// Paused sources are listed too, marked "paused".
		foreach (AudioSource l_src in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying || s.isPaused))
			p_out.WriteLine("audio \"" + l_src.heardClip.name + "\" " + (l_src.isPaused ? "paused" : "playing") + (l_src.loop ? " loop " : " ")
				+ l_src.volume.ToString("0.##", CultureInfo.InvariantCulture));
		HoloMirrorCombiner l_holo = HoloMirrorCombiner.instance;
		if (l_holo != null && l_holo.isActiveAndEnabled) {
			Color l_c = l_holo.m_lightColor;
			// The rendering mode is a private field, so it is read by reflection.
			p_out.WriteLine("holo " + typeof(HoloMirrorCombiner).GetField("m_renderingMode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(l_holo)
				+ " light " + string.Join(",", new[] { l_c.r, l_c.g, l_c.b, l_c.a }.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture))));
		}
		foreach (string l_text in GUI.drawn) p_out.WriteLine("gui \"" + l_text + "\"");
		GameData l_gd = UnityEngine.Object.FindObjectOfType<GameData>();
		if (l_gd != null)
			p_out.WriteLine("minigame " + l_gd.currentMinigame + "; player " + l_gd.GetPlayerProfile() + " \"" + l_gd.GetPlayerName()
				+ "\" progress " + l_gd.GetCurrentProgress() + " difficulty " + l_gd.GetDifficultySetting());
	}

	static void Tree(Transform p_t, int p_depth, TextWriter p_out) {
		// Only active, non-faded children are counted or shown.
		Transform[] l_kids = p_t.Cast<Transform>().Where(c => c.gameObject.activeSelf && !Faded(c)).ToArray();
		// A node at the depth limit, or with more than 8 children, prints a count instead. For
		// example, a root with 12 children prints "  Root (12 children)" and its children are not
		// listed.
		p_out.WriteLine(new string(' ', 2 * p_depth + 2) + p_t.name + (l_kids.Length > 0 && (p_depth == MaxDepth || l_kids.Length > 8) ? " (" + l_kids.Length + " children)" : ""));
		if (p_depth < MaxDepth && l_kids.Length <= 8)
			foreach (Transform l_child in l_kids) Tree(l_child, p_depth + 1, p_out);
	}

	static bool Faded(Transform p_t) {
		CanvasGroup l_cg = p_t.GetComponent<CanvasGroup>();
		// Only this object's own CanvasGroup is checked; an alpha of 0 or less counts as faded.
		return l_cg != null && l_cg.alpha <= 0;
	}

	static bool Hidden(Transform p_t) {
		// Walks up to the root, so a faded ancestor hides everything below it.
		for (; p_t != null; p_t = p_t.parent)
			if (Faded(p_t)) return true;
		return false;
	}
}
