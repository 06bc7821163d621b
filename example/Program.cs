// The start: plays the engine's part. Its arguments pick the channel (EVersionType) and the phone's
// screen (WIDTHxHEIGHT, 640x960 when left out); it loads the launcher, then turns each typed
// command into the player's taps, keys and presses (see README).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	static bool realTime;	// the started game waits in real time; the tests run frames at once

	public static void Main(string[] args)
	{
		// realTime is set only here, so when the tests call Do directly it stays false and "wait"
		// runs its frames at once with no sleeping.
		realTime = true;
		string channel = args.Length > 0 ? args[0] : "EVT_None";
		// "640x960" splits into "640" and "960"; int.Parse throws if either part is not a plain
		// integer or if there is no 'x'.
		string[] screen = (args.Length > 1 ? args[1] : "640x960").Split('x');
		Screen.SetResolution(int.Parse(screen[0]), int.Parse(screen[1]), false);
		// The prefix is added only when missing, and the parse ignores case, so "GooglePlay",
		// "googleplay" and "EVT_GooglePlay" all give EVersionType.EVT_GooglePlay.
		Scenes.Start(Enum.Parse<EVersionType>(channel.StartsWith("EVT_") ? channel : "EVT_" + channel, true));
		string line;
		// The loop ends on Engine.quit, at the end of input (ReadLine gives null), or on a line
		// that trims to "quit".
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// Do gives an empty string for commands with nothing to report, so only errors, help
			// and "show" print anything.
			Console.Write(Do(line));
		}
		// PlayerPrefs are saved before Environment.Exit ends the process.
		PlayerPrefs.Save();
		Environment.Exit(0);
	}

	/// <summary>
	/// Invariant culture, so "1.5" parses the same whatever the machine's locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one command and answers what it has to say.
	public static string Do(string line)
	{
		// Empty entries are dropped, so extra spaces are ignored and a blank line falls to the
		// help text.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.Length == 0 ? "" : w[0])
		{
		case "wait":
			if (!realTime)
			{
				// Engine.Run steps Math.Round(S / frameTime) frames back to back.
				Engine.Run(Num(w[1]));
				break;
			}
			var clock = Stopwatch.StartNew();
			// Frame n is due n * frameTime seconds after the start. Worked: "wait 2" at 1/60 s
			// gives 120 frames, and frame 30 is due at 500 ms. The sleep covers only what is left
			// of that, so slow frames are caught up instead of adding up.
			for (int n = 1; n <= Math.Round(Num(w[1]) / Engine.frameTime) && !Engine.quit; n++)
			{
				Engine.Step();
				// Math.Max keeps the sleep from going negative when a frame runs late.
				Thread.Sleep(Math.Max(0, (int)(n * Engine.frameTime * 1000 - clock.ElapsedMilliseconds)));
			}
			break;
		case "click":
			// Press and release fall in separate frames. Step clears mouseDown and mouseUp at the
			// end of each frame, so scripts see each edge for exactly one frame.
			Engine.MouseDown(Num(w[1]), Num(w[2]));
			Engine.Step();
			Engine.MouseUp();
			Engine.Step();
			break;
		case "drag":
			Engine.MouseDown(Num(w[1]), Num(w[2]));
			Engine.Step();
			// Five moves go in a straight line at fixed X. Worked: "drag 0 0 4" moves to y 0.8,
			// 1.6, 2.4, 3.2 and 4.0, with one frame after each move.
			for (int k = 1; k <= 5; k++)
			{
				Engine.MouseMove(Num(w[1]), Num(w[2]) + (Num(w[3]) - Num(w[2])) * k / 5f);
				Engine.Step();
			}
			Engine.MouseUp();
			Engine.Step();
			break;
		case "key":
			// Only a key release is sent. Enum.Parse is case-sensitive here, so the name must
			// match a KeyCode exactly, as in "Escape".
			Engine.KeyUp(Enum.Parse<KeyCode>(w[1]));
			Engine.Step();
			break;
		case "focus":
			// Any word other than "on" takes the focus away.
			Engine.Focus(w[1] == "on");
			Engine.Step();
			break;
		case "press":
			var button = GameObject.Find(w[1])?.GetComponent<Button>();
			// A button that is disabled or not interactable is refused, as a tap on it would do
			// nothing. Otherwise onClick runs at once, without a frame step.
			if (button == null || !button.enabled || !button.interactable) return "no button to press: " + w[1] + "\n";
			button.onClick.Invoke();
			break;
		case "toggle":
			var toggle = GameObject.Find(w[1])?.GetComponent<Toggle>();
			if (toggle == null) return "no toggle: " + w[1] + "\n";
			// Flipping isOn is how the command reaches the toggle's handler: in Unity, assigning a
			// changed isOn raises onValueChanged.
			toggle.isOn = !toggle.isOn;
			break;
		case "show":
			var sb = new StringBuilder();
			// Roots are the objects with no parent. Show prints each of them with all its children
			// below it.
			foreach (var root in Engine.Roots) Show(root, 0, sb);
			return sb.ToString();
		default:
			return "commands: wait S | click X Y | drag X Y1 Y2 | key Escape | focus on|off | press NAME | toggle NAME | show | quit\n";
		}
		return string.Empty;
	}

	// Each active object under its parent, with its position and what it shows.
	static void Show(GameObject go, int depth, StringBuilder sb)
	{
		// An inactive object is left out together with its whole subtree, because the return comes
		// before the children are visited.
		if (!go.activeSelf) return;
		// Each level of depth indents two spaces.
		sb.Append(' ', depth * 2).Append(go.name).Append(' ').Append(go.transform.position);
		var text = go.GetComponent<Text>();
		if (text != null) sb.Append(text.enabled ? " \"" + text.text + "\"" : " (text hidden)");
		var slider = go.GetComponent<Slider>();
		// The slider value is printed with two decimals in invariant culture, so output does not
		// change with the locale.
		if (slider != null) sb.Append(" slider=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
		var button = go.GetComponent<Button>();
		if (button != null) sb.Append(button.interactable ? " [button]" : " [button, disabled]");
		var sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null && sprite.sprite != null) sb.Append(" sprite=").Append(sprite.sprite.name);
		var image = go.GetComponent<Image>();
		if (image != null && image.sprite != null) sb.Append(" image=").Append(image.sprite.name);
		var anim = go.GetComponent<Animator>();
		if (anim != null && anim.playingState != null) sb.Append(" playing ").Append(anim.playingState);
		sb.AppendLine();
		for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1, sb);
	}
}
