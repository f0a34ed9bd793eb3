using System;

/// <summary>
/// The game's shared enums and the constants that split a level layout into rows and cells.
/// </summary>
public static class Data
{
    public const string LINE_SPLIT_RE = @"\r\n|\n|\r";
    // A comma followed by an even number of double quotes is outside a quoted cell.
    public const string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*[^""]*$)";
    public static readonly char[] TRIM_CHARS = { '"' };

    public enum PlayerType
    {
        White,
        Black,
        Mixed
    }

    [Flags]
    public enum PlayerState
    {
        Alive = 1,
        Mixed = 2,
        Dead = 4
    }

    [Flags]
    public enum OccupyingOwner
    {
        None = 0,
        Player = 1,
        Item = 2
    }

    public enum Conditions
    {
        None,
        IsSameRhythm,
        HasItem
    }

    /// <summary>
    /// The names a level layout's cells use: White and Black floors take only that player, Grey
    /// either, Rhythm a move on the beat, Item a player holding an item.
    /// </summary>
    public enum FloorType
    {
        White,
        Black,
        Grey,
        Rhythm,
        Item,
        Goal
    }

    public enum ItemType
    {
        Scissor,
        Key
    }
}
