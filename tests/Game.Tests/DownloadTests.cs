/*
 * Checks the game's resource download flow against a real HTTP server: the version check at
 * launch, the quarry download the player confirms, reuse of installed files with no server, and
 * failed or refused downloads. ResServer runs python3's http.server on a loopback port for one
 * test and counts the requests it logs. Each test starts a server, points the run's ServerUrl at
 * it before Play, and reads the printed UI text, the request counts and the run's Bundle folder.
 * Disposing the server kills the process, so a later Play finds nothing listening.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static GameRun;

public class DownloadTests
{
	// python3 -m http.server on a loopback port, serving a folder (stubs/resserver by default); its log counts the requests.
	sealed class ResServer : IDisposable
	{
		readonly Process proc;
		/// <summary>
		/// http.server writes its request log to standard error; the handler adds to this list on
		/// another thread, so every access is locked.
		/// </summary>
		readonly List<string> log = new List<string>();
		public readonly string Url;

		/// <summary>
		/// Climbs from the test binary folder through its parents to the first one holding
		/// stubs/resserver.
		/// </summary>
		public static string Root
		{
			get
			{
				string dir = AppContext.BaseDirectory;
				while (!Directory.Exists(Path.Combine(dir, "stubs", "resserver")))
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				return Path.Combine(dir, "stubs", "resserver");
			}
		}

		/// <summary>
		/// Lets the OS pick an unused loopback port by binding port 0, reads it, then releases it
		/// for python to bind.
		/// </summary>
		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>
		/// With no folder the server serves Root; with no port it takes a free one. The outage test
		/// passes the port the game already dialled.
		/// </summary>
		public ResServer(string dir = null, int port = 0)
		{
			if (port == 0)
				port = FreePort();
			Url = "http://127.0.0.1:" + port + "/";
			var info = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + (dir ?? Root) + "\"")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			proc = Process.Start(info);
			// A null Data marks the end of the stream and is not logged.
			proc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
			proc.BeginErrorReadLine();
			// Standard output is also drained, so a full pipe cannot stall the server.
			proc.BeginOutputReadLine();
			// Polls up to 100 times, 50 ms apart (about 5 s), until the port accepts a connection.
			// If it never does, the constructor returns anyway.
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) return; }
				catch (SocketException) { Thread.Sleep(50); }
			}
		}

		/// <summary>
		/// Counts request lines such as "GET /Bundle/version.txt HTTP/1.0". The space after the
		/// name keeps "version.txt" from also matching longer paths that start the same way.
		/// </summary>
		public int Gets(string file)
		{
			lock (log) return log.Count(l => l.Contains("\"GET /Bundle/" + file + " "));
		}

		public void Dispose()
		{
			// Waiting for the exit frees the port before the test goes on.
			proc.Kill();
			proc.WaitForExit();
			proc.Dispose();
		}
	}

	// A returning player (tutorials done, one day played) who goes from the main menu to the world map and taps the quarry.
	static readonly string[] ToQuarryInfo = FromMenu("drag UIRoot/ChooseMapBottomRoot/EventListener 240 168", "wait 3",
		"click UIRoot/ChooseMapBottomRoot/EventListener", "wait 1", "show MapInfoRoot");

	/// <summary>
	/// Because the quarry route comes first, Shown(output, 0) is always its MapInfoRoot show.
	/// </summary>
	static string[] Script(params string[] more)
	{
		return ToQuarryInfo.Concat(more).ToArray();
	}

	// The text printed by the n-th show command.
	static string Shown(string output, int n)
	{
		// The text before the first show is index 0, so show n is index n + 1. It runs to the next
		// echoed command, "\n>", or to the end of output for the last show.
		string part = output.Split("> show")[n + 1];
		int end = part.IndexOf("\n>", StringComparison.Ordinal);
		return end < 0 ? part : part.Substring(0, end);
	}

	// A copy of the server's files with one file changed.
	static string ServerCopy(string file, string text)
	{
		// Every file keeps its path relative to Root in a fresh temp folder; the caller deletes
		// the folder.
		string dir = Path.Combine(Path.GetTempPath(), "resserver-" + Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(ResServer.Root, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(ResServer.Root, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		File.WriteAllText(Path.Combine(dir, "Bundle", file), text);
		return dir;
	}

	static string Bundle(GameRun run, string file)
	{
		return Path.Combine(run.DataDir, "Bundle", file);
	}

	[Fact]
	public void LaunchCheckShowsSizeAndConfirmDownloadsTheQuarry()
	{
		using (var server = new ResServer())
		{
			GameRun run = Returning(31, 1, 1);
			run.ServerUrl = server.Url;
			// The three shows are the quarry info before the download, 0.5 s into it, and 2 s
			// later.
			string output = run.Play(Script("click DownloadBtn", "wait 0.5", "show MapInfoRoot", "wait 2", "show MapInfoRoot"));
			Assert.Contains("MapInfoRoot/MapNameLabel: Quarry", Shown(output, 0));
			Assert.Contains("DownloadNormalRoot/DownloadSizeLabel: 0/0.1KB", Shown(output, 0));
			Assert.Matches("DownloadPercentLabel: [1-9][0-9]%", Shown(output, 1));
			Assert.Contains("DownloadSizeLabel: 0.1KB/0.1KB", Shown(output, 1));
			Assert.DoesNotContain("Download", Shown(output, 2));
			Assert.Contains("ItemLockRoot/ItemLockNumLabel: [ff0000]0[-]/5", Shown(output, 2));
			Assert.Equal(1, server.Gets("version.txt"));
			Assert.Equal(1, server.Gets("Scene/QuarryScene.bundle"));
			Assert.Equal(1, server.Gets("LightMap/QuarryLoading.bundle"));
			Assert.Equal(File.ReadAllBytes(Path.Combine(ResServer.Root, "Bundle/Scene/QuarryScene.bundle")), File.ReadAllBytes(Bundle(run, "Scene/QuarryScene.bundle")));
			Assert.Equal("11", File.ReadAllText(Bundle(run, "version.txt")));
			// An installed download leaves no DownloadCache folder behind.
			Assert.False(Directory.Exists(Path.Combine(run.DataDir, "DownloadCache")));
			Assert.DoesNotContain("Error", output);
		}
	}

	[Fact]
	public void AfterADownloadTheNextStartNeedsNoServerAndTheQuarryLoadsFromTheBundle()
	{
		GameRun run;
		using (var server = new ResServer())
		{
			run = Returning(31, 1, 1);
			run.ServerUrl = server.Url;
			run.Play(Script("click DownloadBtn", "wait 3"));
		}
		// The Location line is added to the save the first Play wrote, so the second Play starts
		// from it.
		File.AppendAllText(Path.Combine(run.DataDir, "PlayerPrefs.txt"), "s\tLocation\t3_3_0_0_1_0_0_0\n");
		string output = run.Play("wait 4", "click ContinueBtn", "wait 6", "click EnterBtnRoot", "wait 8", "show MiniMapRoot");
		Assert.Contains("MiniMapRoot/MapNameLabel: Quarry", output);
		Assert.DoesNotContain("Couldn't open", output);
	}

	[Fact]
	public void EnteringTheQuarryWithoutItsBundleGoesBackToTheWorldMap()
	{
		// No server runs at the default ServerUrl and no bundle is installed.
		string output = Returning(31, 1, 1, "s\tLocation\t3_3_0_0_1_0_0_0").Play("wait 4", "click ContinueBtn", "wait 6", "click EnterBtnRoot", "wait 8", "show");
		Assert.Contains("Couldn't open file", output);
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel", output);
		Assert.DoesNotContain("MiniMapRoot", output);

		// A scene file that is no bundle goes back the same way.
		GameRun run = Returning(31, 1, 1, "s\tLocation\t3_3_0_0_1_0_0_0");
		Directory.CreateDirectory(Path.GetDirectoryName(Bundle(run, "Scene/QuarryScene.bundle")));
		// An empty file sits where the scene bundle goes.
		File.WriteAllText(Bundle(run, "Scene/QuarryScene.bundle"), "");
		output = run.Play("wait 4", "click ContinueBtn", "wait 6", "click EnterBtnRoot", "wait 8", "show");
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel", output);
		Assert.DoesNotContain("MiniMapRoot", output);
	}

	[Fact]
	public async Task ServerDownAtLaunchOffersRedownloadWhichWorksOnceItIsBack()
	{
		// The launch check finds the server down (503 from the port); by the time the player retries, the server runs there.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		// ReuseAddress lets python bind the same port right after this listener stops.
		listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		GameRun run = Returning(31, 1, 1);
		run.ServerUrl = "http://127.0.0.1:" + port + "/";
		// The game runs on its own thread so the test can answer its first connection.
		Task<string> game = Task.Run(() => run.Play(Script("click RedownloadBtn", "wait 0.2", "show MapInfoRoot", "click DownloadBtn", "wait 3", "show MapInfoRoot")));
		ResServer server;
		// Waits up to 30 s for the launch check to connect; WaitAsync throws TimeoutException
		// after that.
		using (TcpClient client = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(30)))
		{
			// The order matters. First the listener stops, then python starts on the same port
			// (its constructor waits until it accepts), and only then does the held connection get
			// the 503. So the server is already up when the game sees the failure.
			listener.Stop();
			server = new ResServer(port: port);
			byte[] down = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 503 Service Unavailable\r\nContent-Length: 0\r\n\r\n");
			client.GetStream().Write(down, 0, down.Length);
		}
		using (server)
		{
			string output = await game;
			Assert.Contains("MapInfoRoot/MapNameLabel: Quarry", Shown(output, 0));
			Assert.DoesNotContain("DownloadSizeLabel", Shown(output, 0));
			Assert.Contains("DownloadSizeLabel: 0/0.1KB", Shown(output, 1));
			Assert.Contains("ItemLockNumLabel", Shown(output, 2));
			Assert.True(File.Exists(Bundle(run, "LightMap/QuarryLoading.bundle")));
			// Lines starting with "! " are failed script commands, such as "! no active object at
			// ...".
			Assert.DoesNotContain("! ", output);
		}
	}

	[Fact]
	public void AnOldServerVersionOrABundleThatFailsItsCheckInstallsNothing()
	{
		// The server reports version 10, lower than the 11 the default server gives. The game then
		// shows no download, and filelist.txt is never requested.
		string dir = ServerCopy("version.txt", "10");
		using (var server = new ResServer(dir))
		{
			GameRun run = Returning(31, 1, 1);
			run.ServerUrl = server.Url;
			string output = run.Play(ToQuarryInfo);
			Assert.Contains("MapNameLabel: Quarry", output);
			Assert.DoesNotContain("DownloadSizeLabel", output);
			Assert.Equal(0, server.Gets("filelist.txt"));
		}
		Directory.Delete(dir, true);

		// The scene bundle's content is replaced. The download still starts (show 0 has a size),
		// but afterwards nothing is written, not even version.txt.
		dir = ServerCopy("Scene/QuarryScene.bundle", "# resource server stand-in: changed scene bundle\n");
		using (var server = new ResServer(dir))
		{
			GameRun run = Returning(31, 1, 1);
			run.ServerUrl = server.Url;
			string output = run.Play(Script("click DownloadBtn", "wait 3", "show MapInfoRoot"));
			Assert.Contains("DownloadSizeLabel: 0/0.1KB", Shown(output, 0));
			Assert.DoesNotContain("Download", Shown(output, 1));
			Assert.DoesNotContain("ItemLockNumLabel", Shown(output, 1));
			Assert.False(File.Exists(Bundle(run, "version.txt")));
			Assert.False(File.Exists(Bundle(run, "Scene/QuarryScene.bundle")));
		}
		Directory.Delete(dir, true);
	}

	[Fact]
	public void OnlyFilesMissingLocallyAreFetchedAndAnOldLocalVersionIsRenewed()
	{
		using (var server = new ResServer())
		{
			GameRun run = Returning(31, 1, 1);
			run.ServerUrl = server.Url;
			Directory.CreateDirectory(Path.GetDirectoryName(Bundle(run, "Scene/QuarryScene.bundle")));
			// With an identical scene bundle already in place, only the lightmap bundle is
			// fetched.
			File.Copy(Path.Combine(ResServer.Root, "Bundle/Scene/QuarryScene.bundle"), Bundle(run, "Scene/QuarryScene.bundle"));
			run.Play(Script("click DownloadBtn", "wait 3"));
			Assert.Equal(0, server.Gets("Scene/QuarryScene.bundle"));
			Assert.Equal(1, server.Gets("LightMap/QuarryLoading.bundle"));

			// The local version drops to 10, below the server's 11. The next launch asks for
			// version.txt again (2 requests in all), fetches no bundle again because both are
			// present, and rewrites the local version to 11.
			File.WriteAllText(Bundle(run, "version.txt"), "10");
			string output = run.Play(Script("wait 2", "show MapInfoRoot"));
			Assert.Equal(2, server.Gets("version.txt"));
			Assert.Equal(1, server.Gets("LightMap/QuarryLoading.bundle"));
			Assert.Equal("11", File.ReadAllText(Bundle(run, "version.txt")));
			Assert.Contains("ItemLockNumLabel", Shown(output, 1));
		}
	}
}
