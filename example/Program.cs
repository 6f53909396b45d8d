// The game's start: does what the Unity player does around the scripts (loads the scenes, runs the frames, feeds
// input) on the stand-in engine, with the stand-in ghost/analytics server in-process.
//
//   dotnet run --project example -- [DATA_DIR] [INPUT_FILE]
//
// DATA_DIR    the save folder (PlayerPrefs, persistentDataPath, the server's files in DATA_DIR/server);
//             else the environment variable DATA_DIR; else ./data.
// INPUT_FILE  commands, one a line (see Commands.Run); else standard input. End of input quits the game.
// Environment: SCREEN=WIDTHxHEIGHT (default 1080x1920), SOCIAL_USER (signs in under that name; read by the sign-in
// stand-in), SERVER=off (don't start the stand-in server; if port 8888 is taken an outside one is used).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.GetFullPath(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("DATA_DIR") ?? "data");
        var input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
        int w = 1080, h = 1920;
        var screen = Environment.GetEnvironmentVariable("SCREEN")?.Split('x', 'X');
        if (screen?.Length == 2) { w = int.Parse(screen[0]); h = int.Parse(screen[1]); }
        Directory.CreateDirectory(data);

        StandInServer.GhostServer server = null;
        if (!string.Equals(Environment.GetEnvironmentVariable("SERVER"), "off", StringComparison.OrdinalIgnoreCase))
        {
            try { server = StandInServer.GhostServer.Start(Path.Combine(data, "server")); }
            catch (Exception e) { Console.WriteLine("stand-in server not started (" + e.Message + "); using the one already running"); }
        }

        Scenes.Register();
        Host.Reset(data, w, h);
        Host.Boot("Loading");
        var commands = new Commands();
        string line;
        while (!Host.HasQuit && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            var said = commands.Run(line);
            if (said.Length > 0) Console.WriteLine(said);
        }
        if (!Host.HasQuit) Host.Quit();
        server?.Dispose();
        return 0;
    }
}
