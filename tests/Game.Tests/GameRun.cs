using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Runs the start command on a script, with its own data folder, and gives what it printed.
public class GameRun
{
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public string Play(params string[] script)
	{
		Directory.CreateDirectory(DataDir);
		string file = Path.Combine(DataDir, "script.txt");
		File.WriteAllLines(file, script);
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\" \"" + file + "\"")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		info.Environment["GAME_DATA_DIR"] = DataDir;
		if (ServerUrl != null)
			info.Environment["RES_SERVER_URL"] = ServerUrl;
		using Process p = Process.Start(info);
		var err = p.StandardError.ReadToEndAsync();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output + err.Result;
	}

	public string ServerUrl = "http://127.0.0.1:9/";

	// Seeds the save (PlayerPrefs.txt) with lines as the game writes them: "i<TAB>key<TAB>int" or "s<TAB>key<TAB>text".
	public GameRun Seed(string prefs)
	{
		Directory.CreateDirectory(DataDir);
		File.WriteAllText(Path.Combine(DataDir, "PlayerPrefs.txt"), prefs);
		return this;
	}

	// A returning player: the tutorial bits, the progress and day played (each saved when above 0), and extra prefs lines.
	public static GameRun Returning(int tutorialBits, int progress, int day, params string[] prefs)
	{
		var lines = new List<string> { "i\tIsTutorialFinish\t" + tutorialBits };
		if (progress > 0) lines.Add("i\tGameProcessID\t" + progress);
		if (day > 0) lines.Add("i\tGameDayTime\t" + day);
		return new GameRun().Seed(string.Join("\n", lines.Concat(prefs)) + "\n");
	}

	// From the main menu through New Game (which goes on with a saved game) to the map it opens, then the steps.
	public static string[] FromMenu(params object[] steps)
	{
		return Steps("wait 3", "click MainSceneMenuRoot/NewGameBtn", "wait 4", Steps(steps));
	}

	public string Prefs()
	{
		return File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.txt"));
	}

	// A script from commands and lists of commands.
	public static string[] Steps(params object[] parts)
	{
		var l = new List<string>();
		foreach (object p in parts)
			if (p is string) l.Add((string)p); else l.AddRange((IEnumerable<string>)p);
		return l.ToArray();
	}

	// Joystick drags: each walks the player a short way in that direction of the camera.
	public static IEnumerable<string> Walk(int dx, int dy, int times)
	{
		return Enumerable.Repeat("drag JoyStickRoot/BottomContainer " + dx + " " + dy, times);
	}
}
