using System;

/// <summary>
/// Starts the game and reads the player's commands from standard input, one a line.
/// Options: --prefs FILE (default game.prefs.json in the working directory), --seed N.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "game.prefs.json";
        int seed = Environment.TickCount;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
            else if (args[i] == "--seed")
            {
                seed = int.Parse(args[i + 1]);
            }
        }

        var host = new GameHost(prefs, seed, Console.Out);
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
        host.End();
    }
}
