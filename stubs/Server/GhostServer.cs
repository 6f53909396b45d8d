// Stand-in for the game's ghost server and the analytics collector (neither can be had here): an HTTP
// server on 127.0.0.1. POST /silly/savepath stores the posted RecordedPath under its LevelId, POST
// /silly/getpaths answers up to five stored paths of the asked LevelId, newest first, and POST /collect
// prints each analytics hit. Paths are files in the data folder, so they outlive a restart.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StandInServer
{
	public sealed class GhostServer : IDisposable
	{
		public const int MaxPaths = 5;

		readonly HttpListener listener = new HttpListener();
		readonly string dataDir;
		int count;

		GhostServer(string dataDir, int port)
		{
			this.dataDir = dataDir;
			Directory.CreateDirectory(dataDir);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public static GhostServer Start(string dataDir, int port = 8888) => new GhostServer(dataDir, port);

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				string answer;
				int status = 200;
				try
				{
					string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					answer = Handle(ctx.Request.Url.AbsolutePath, body, ref status);
				}
				catch (Exception e)
				{
					status = 400;
					answer = JsonSerializer.Serialize(new { Ok = false, Error = e.Message });
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		string Handle(string path, string body, ref int status)
		{
			switch (path)
			{
				case "/silly/savepath":
					string dir = LevelDir(body);
					Directory.CreateDirectory(dir);
					string name = DateTime.UtcNow.Ticks.ToString("D20") + "-" + Interlocked.Increment(ref count).ToString("D6") + ".json";
					File.WriteAllText(Path.Combine(dir, name), body);
					return "{\"Ok\":true}";
				case "/silly/getpaths":
					string levelDir = LevelDir(body);
					var files = Directory.Exists(levelDir)
						? Directory.GetFiles(levelDir, "*.json").OrderByDescending(f => f, StringComparer.Ordinal).Take(MaxPaths)
						: Enumerable.Empty<string>();
					return "{\"Paths\":[" + string.Join(",", files.Select(File.ReadAllText)) + "],\"Timestamp\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}";
				case "/collect":
					Console.WriteLine("[analytics] " + WebUtility.UrlDecode(body));
					return "{\"Ok\":true}";
			}
			status = 404;
			return "{\"Ok\":false,\"Error\":\"not found\"}";
		}

		// The LevelId names a folder.
		string LevelDir(string json) =>
			Path.Combine(dataDir, JsonDocument.Parse(json).RootElement.GetProperty("LevelId").GetString());

		public void Dispose() => listener.Close();
	}

	static class Program
	{
		// Runs the server alone: dotnet run --project stubs/Server [DATA_DIR] [PORT]
		static void Main(string[] args)
		{
			string dir = args.Length > 0 ? args[0] : "server-data";
			int port = args.Length > 1 ? int.Parse(args[1]) : 8888;
			using (GhostServer.Start(dir, port))
			{
				Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/, data in " + Path.GetFullPath(dir));
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
