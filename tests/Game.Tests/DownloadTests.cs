using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class DownloadTests
{
	// python3 -m http.server on a free loopback port, serving a folder (stubs/resserver by default).
	sealed class ResServer : IDisposable
	{
		readonly Process proc;
		public readonly string Url;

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

		public ResServer(string dir = null)
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			var info = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + (dir ?? Root) + "\"")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			proc = Process.Start(info);
			proc.BeginOutputReadLine();
			proc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Log) Log.Add(e.Data); };
			proc.BeginErrorReadLine();
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) return; }
				catch (SocketException) { Thread.Sleep(50); }
			}
		}

		public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

		public int Gets(string file)
		{
			lock (Log) return Log.FindAll(l => l.Contains("GET /Bundle/" + file)).Count;
		}

		public void Dispose()
		{
			proc.Kill();
			proc.WaitForExit();
			proc.Dispose();
		}
	}
}
