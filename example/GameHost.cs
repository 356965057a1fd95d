using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the scenes through their builders, steps the frames and passes
/// the player's commands on as clicks, touches and keys.
/// </summary>
public class GameHost
{
    public const float FrameTime = 0.05f;
    /// <summary>
    /// Each command that acts lets the game run this long, so that its effects show.
    /// </summary>
    public const float SettleTime = 0.1f;

    private readonly TextWriter _output;

    public GameHost(string prefsPath, int seed, TextWriter output, bool failRequests = false)
    {
        _output = output;
        EngineHost.Reset();
        EngineHost.Log = output;
        TouchKit.removeAllGestureRecognizers();
        PlayerPrefs.FilePath = prefsPath;
        UnityEngine.Random.InitState(seed);
        EngineHost.RegisterScene("Prelude", PreludeScene.Build);
        EngineHost.RegisterScene("Main", () => MainScene.Build(failRequests));
        EngineHost.LoadScene("Prelude");
        // The intro plays until the game waits for the player.
        Wait(PreludeScene.IntroTime + 2f);
    }

    public bool Ended
    {
        get { return EngineHost.QuitRequested; }
    }

    /// <summary>
    /// At the end of input the game quits as the engine does, which saves the prefs.
    /// </summary>
    public void End()
    {
        if (!Ended)
        {
            Application.Quit();
        }
    }

    public void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#") || Ended)
        {
            return;
        }

        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string name = parts.Length > 1 ? parts[1] : string.Empty;
        switch (parts[0])
        {
            case "click":
                var button = Find<UIButton>(name);
                if (button != null)
                {
                    EventDelegate.Execute(button.onClick);
                    Wait(SettleTime);
                }
                break;
            case "input":
                var input = Find<UIInput>(name);
                if (input != null)
                {
                    input.value = parts.Length > 2 ? parts[2] : string.Empty;
                    EventDelegate.Execute(input.onSubmit);
                    Wait(SettleTime);
                }
                break;
            case "touch":
                float x, y;
                if (parts.Length > 2 && float.TryParse(parts[1], out x) && float.TryParse(parts[2], out y))
                {
                    Touch(new Vector2(x, y));
                }
                else
                {
                    var target = Find<Transform>(name);
                    if (target != null)
                    {
                        Touch(Camera.main.WorldToScreenPoint(target.position));
                    }
                }
                break;
            case "key":
                float hold = parts.Length > 2 ? float.Parse(parts[2]) : 0;
                EngineHost.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), name), hold);
                Wait(Math.Max(hold, SettleTime));
                break;
            case "wait":
                Wait(float.Parse(name));
                break;
            case "look":
                Look();
                break;
            default:
                _output.WriteLine("unknown command " + parts[0]);
                break;
        }
    }

    public void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Ended; i--)
        {
            EngineHost.Step(FrameTime);
            SceneKit.RunAnimationEvents();
        }
    }

    private void Touch(Vector2 screenPoint)
    {
        TouchKit.Touch(screenPoint);
        Wait(SettleTime);
    }

    /// <summary>
    /// The component T on the visible object of that name; says so when there is none.
    /// </summary>
    private T Find<T>(string name) where T : class
    {
        var found = EngineHost.Objects.Where(x => x.name == name && x.activeInHierarchy)
            .Select(x => x.GetComponent<T>()).FirstOrDefault(x => x != null);
        if (found == null)
        {
            _output.WriteLine("no visible " + name);
        }
        return found;
    }

    /// <summary>
    /// Prints what the screen shows: the scene, the GUI layer, labels, sprites, what a touch can
    /// hit and the music.
    /// </summary>
    private void Look()
    {
        _output.WriteLine("scene " + EngineHost.SceneName);
        if (EngineHost.SceneName == "Main")
        {
            _output.WriteLine("layer " + GuiLayers.instance.ActiveLayer);
        }

        int tapLayer = LayerMask.NameToLayer("2D_Colliders");
        foreach (var go in EngineHost.Objects.Where(x => x.activeInHierarchy))
        {
            var label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                _output.WriteLine(go.name + ": " + label.text);
            }
            var sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
            {
                _output.WriteLine(go.name + ": " + sprite.spriteName);
            }
            if (go.layer == tapLayer && go.GetComponent<Collider2D>() != null)
            {
                var point = Camera.main.WorldToScreenPoint(go.transform.position);
                _output.WriteLine("tap " + go.name + " " + Math.Round(point.x) + " " + Math.Round(point.y));
            }
        }

        var music = AudioManager.instance.MusicSource;
        if (music.isPlaying)
        {
            _output.WriteLine("music " + music.clip.name);
        }
    }
}
