using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the notes of the birds on the wire and checks them against Melody. Note n is the effect
/// FirstNoteSfx + n in AudioManager.
/// </summary>
public class AudioMelodyManager : MonoBehaviour
{
    public event Action OnMelodyMismatchEvent;
    public event Action OnMelodyMatchEvent;

    public List<MelodyClip> Melody = new List<MelodyClip>();
    public int FirstNoteSfx = 20;

    private List<MelodyClip> _played = new List<MelodyClip>();

    /// <summary>
    /// A wrong note clears what was played and reports a mismatch, so the tune has to be started
    /// again. The last right note clears it and reports a match.
    /// </summary>
    public void PlayAndRecordClip(MelodyClip clip)
    {
        AudioManager.instance.PlaySfx(FirstNoteSfx + (int)clip);
        _played.Add(clip);

        if (_played.Count > Melody.Count || Melody[_played.Count - 1] != clip)
        {
            _played.Clear();
            if (OnMelodyMismatchEvent != null)
            {
                OnMelodyMismatchEvent();
            }
        }
        else if (_played.Count == Melody.Count)
        {
            _played.Clear();
            if (OnMelodyMatchEvent != null)
            {
                OnMelodyMatchEvent();
            }
        }
    }
}
