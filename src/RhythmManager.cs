using System;
using UnityEngine;

/// <summary>
/// The music's beat, a steady tempo counted on Time.time: a move is on the beat when it lies
/// within the threshold of the nearest one.
/// </summary>
public class RhythmManager
{
    private float _secondsPerBeat = 1f;
    private float _threshold = 0.2f;

    public bool CheckIsMovePossible(PlayerMonoObject player, out MusicNode musicNode)
    {
        var beat = (int)Math.Round(Time.time / _secondsPerBeat);
        musicNode = Math.Abs(Time.time - beat * _secondsPerBeat) <= _threshold ? new MusicNode(beat) : null;
        return musicNode != null;
    }
}
