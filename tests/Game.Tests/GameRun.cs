using System;
using System.Diagnostics;
using System.IO;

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
}
