// The host's part, in the engine's place: creates the Core object, then runs one frame for each
// line read from standard input, holding down the Unity KeyCode names on it (an empty line holds
// none), with the clock following real time from the first line. End of input ends the game.
using System;
using System.Collections.Generic;
using UnityEngine;

System.Diagnostics.Stopwatch clock = null;
new GameObject("Core").AddComponent<Core>();
string line;
while ((line = Console.ReadLine()) != null)
{
    clock ??= System.Diagnostics.Stopwatch.StartNew();
    var keys = new List<KeyCode>();
    foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        if (Enum.TryParse(word, true, out KeyCode key))
        {
            keys.Add(key);
        }
        else
        {
            Debug.Log("Play:: Unknown key " + word);
        }
    }
    Engine.Step((float)clock.Elapsed.TotalSeconds, keys.ToArray());
}
