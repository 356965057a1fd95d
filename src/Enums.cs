public enum AppState
{
    Home,
    Game,
    Result
}

public enum FacebookRequest
{
    Score,
    Invitation,
    FriendsScore,
    Achievement,
    Achievements
}

public enum GameState
{
    Running,
    Stoped
}

public enum ShoutType
{
    Positive,
    Negative
}

/// <summary>
/// Spawner draws one of the three at random, so the count must stay 3.
/// </summary>
public enum SpawnType
{
    InAir,
    OnGround,
    Sky
}

public enum MoveDirection
{
    Left,
    Right
}

/// <summary>
/// One note per bird on the wire, in the order of the birds' TouchNotificator.Id.
/// </summary>
public enum MelodyClip
{
    Do,
    Re,
    Mi,
    Fa,
    Sol
}

public enum AudioPlayMode
{
    Once,
    Loop,
    FadeIn
}

/// <summary>
/// Effect indices in AudioManager.SfxClips used by the prelude scenes.
/// </summary>
public enum SoundType
{
    Intro = 0,
    Wind = 1,
    Tap = 4
}
