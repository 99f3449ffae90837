// The start: plays the engine's part. Loads LoadingScene, steps frames and runs the script commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// One simulated frame. Wait turns seconds into a count of these.
	/// </summary>
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		// The script comes from the file named in the first argument, or from standard input.
		TextReader script = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		EngineHost.Boot("LoadingScene");
		string line;
		// Stops at the end of the script or once the engine asks to quit. Each line that is not
		// blank and not a # comment is echoed with "> ", and an exception prints "! " and its
		// message, then the loop goes on.
		while (!EngineHost.QuitRequested && (line = script.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		return 0;
	}

	static void Run(string line)
	{
		// At most two parts, so a path containing spaces stays whole in arg.
		string[] parts = line.Split(' ', 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
		case "wait":
			Wait(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "click":
		case "dblclick":
			GameObject target = Find(arg);
			Touch(target);
			// click starts at 1 and sends one press, release and click. dblclick starts at 0 and
			// sends two of each, then OnDoubleClick.
			for (int i = parts[0] == "click" ? 1 : 0; i < 2; i++)
			{
				UICamera.Notify(target, "OnPress", true);
				UICamera.Notify(target, "OnPress", false);
				UICamera.Notify(target, "OnClick", null);
			}
			if (parts[0] == "dblclick")
				UICamera.Notify(target, "OnDoubleClick", null);
			Wait(FrameTime);
			break;
		case "press":
		case "release":
			target = Find(arg);
			Touch(target);
			UICamera.Notify(target, "OnPress", parts[0] == "press");
			Wait(FrameTime);
			break;
		case "drag":
			Drag(arg);
			break;
		case "pinch":
			Pinch(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "key":
			// The argument must be a KeyCode member name. Enum.Parse throws otherwise, and Main
			// reports it.
			EngineHost.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), arg));
			Wait(2 * FrameTime);
			break;
		case "show":
			Show(arg);
			break;
		case "pos":
			Transform t = Find(arg).transform;
			// Prints the object's path and world position, with two decimals per axis.
			Console.WriteLine(PathOf(t) + ": " + string.Format(CultureInfo.InvariantCulture, "{0:F2} {1:F2} {2:F2}", t.position.x, t.position.y, t.position.z));
			break;
		default:
			Console.WriteLine("! unknown command: " + parts[0]);
			break;
		}
	}

	static void Wait(float seconds)
	{
		// The time is rounded to whole frames, with at least one. "wait 0.1" steps 3 frames and
		// "wait 0" steps 1.
		for (int i = 0; i < Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)) && !EngineHost.QuitRequested; i++)
			EngineHost.Step();
	}

	static GameObject Find(string path)
	{
		GameObject go = EngineHost.FindByPath(path);
		if (go == null)
			throw new Exception("no active object at " + path);
		return go;
	}

	static void Touch(GameObject go)
	{
		// A fresh touch at the screen centre, aimed at the target, is what handlers reading
		// currentTouch see.
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		UICamera.currentTouch.pos = new Vector2(Screen.width / 2f, Screen.height / 2f);
		UICamera.currentTouch.current = go;
	}

	// drag <path> <dx> <dy>: press, move over ten frames, release.
	static void Drag(string arg)
	{
		// The inner LastIndexOf finds the space before dy and the outer one the space before dx.
		// In "UI/Map Root 30 -10" the path is "UI/Map Root".
		int split = arg.LastIndexOf(' ', arg.LastIndexOf(' ') - 1);
		GameObject go = Find(arg.Substring(0, split));
		string[] d = arg.Substring(split + 1).Split(' ');
		Vector2 delta = new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
		const int steps = 10;
		Touch(go);
		Vector2 pos = UICamera.currentTouch.pos;
		EngineHost.SetPointer(pos, true);
		UICamera.Notify(go, "OnPress", true);
		UICamera.Notify(go, "OnDragStart", null);
		EngineHost.Step();
		for (int i = 0; i < steps; i++)
		{
			// Each of the ten moves adds delta/10, so dx 100 moves 10 pixels per frame. With the
			// press step and the release step this makes 12 frames.
			pos += delta / steps;
			UICamera.currentTouch.delta = delta / steps;
			UICamera.currentTouch.pos = pos;
			EngineHost.SetPointer(pos, true);
			UICamera.Notify(go, "OnDrag", delta / steps);
			EngineHost.Step();
		}
		EngineHost.SetPointer(pos, false);
		UICamera.Notify(go, "OnDragEnd", null);
		UICamera.Notify(go, "OnPress", false);
		EngineHost.Step();
	}

	// pinch <dgap>: two touches about the screen centre move apart (dgap > 0) or together by dgap pixels over ten frames.
	static void Pinch(float gap)
	{
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		const int steps = 10;
		// The touches start 200 pixels either side of the centre and reach 200 + gap/2 at i = 10.
		// At i = 11, Math.Min holds that spacing and both touches lift. With a gap of 100 they end
		// 500 pixels apart.
		for (int i = 0; i <= steps + 1; i++)
		{
			Vector2 half = new Vector2(200f + gap / 2f * Math.Min(i, steps) / steps, 0f);
			EngineHost.SetPointer(centre - half, i <= steps);
			EngineHost.SetSecondTouch(centre + half, i <= steps);
			EngineHost.Step();
		}
	}

	// show [path]: the text of every active label under path, with its path.
	static void Show(string path)
	{
		// An empty path covers the whole scene. A path that is given must exist.
		GameObject root = path.Length > 0 ? Find(path) : null;
		foreach (GameObject go in EngineHost.AllActive())
		{
			// IsChildOf also returns true for the root itself, so the root's own label is
			// included.
			if (root != null && !go.transform.IsChildOf(root.transform))
				continue;
			UILabel label = go.GetComponent<UILabel>();
			// A label prints only if it is enabled and its text is not empty. Newlines become a
			// literal \n, so each label takes one output line.
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				Console.WriteLine(PathOf(go.transform) + ": " + label.text.Replace("\n", "\\n"));
		}
	}

	static string PathOf(Transform t)
	{
		var names = new List<string>();
		// Walks up to the scene root, adding each name at the front with "(Clone)" removed, so
		// spawned copies print under the same path as the object they were made from.
		for (; t != null; t = t.parent)
			names.Insert(0, t.name.Replace("(Clone)", ""));
		return string.Join("/", names);
	}
}
