using System;

/// <summary>
/// Starts the game and reads the player's commands from standard input, one a line.
/// Options: --prefs FILE (default game.prefs.json in the working directory), --seed N,
/// --fail-requests (the social network stand-in fails every request).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "game.prefs.json";
        int seed = Environment.TickCount;
        bool failRequests = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                prefs = args[++i];
            }
            else if (args[i] == "--seed" && i + 1 < args.Length)
            {
                seed = int.Parse(args[++i]);
            }
            else if (args[i] == "--fail-requests")
            {
                failRequests = true;
            }
        }

        var host = new GameHost(prefs, seed, Console.Out, failRequests);
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
        host.End();
    }
}
