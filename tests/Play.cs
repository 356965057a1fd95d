using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the example starts it, with a prefs file of its own, played by commands.
/// </summary>
public class Play
{
    private readonly StringWriter _output = new StringWriter();
    private int _read;

    public readonly string PrefsPath;
    public readonly GameHost Host;

    /// <summary>
    /// A later start (language and story already seen) goes straight to the home screen, with the
    /// stored strings given as JSON pairs; a first start shows both. With failRequests the social
    /// network fails every request, as the start option --fail-requests sets it.
    /// </summary>
    public Play(bool firstStart = false, int seed = 1, string prefsPath = null, string strings = "", bool failRequests = false)
    {
        PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs.json");
        if (prefsPath == null && !firstStart)
        {
            File.WriteAllText(PrefsPath, "{\"Strings\":{" + strings + "},\"Ints\":{\"Language_Start\":1,\"Story_Start\":1}}");
        }
        Host = new GameHost(PrefsPath, seed, _output, failRequests);
    }

    /// <summary>
    /// Runs the commands, one a line, and returns what they printed.
    /// </summary>
    public string Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Run(command);
        }
        var all = _output.ToString();
        var printed = all.Substring(_read);
        _read = all.Length;
        return printed;
    }

    public string[] Look()
    {
        return Run("look").Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(x => x.TrimEnd('\r')).ToArray();
    }

    public T Find<T>()
    {
        return EngineHost.Objects.Select(x => x.GetComponent<T>()).First(x => x != null);
    }
}
