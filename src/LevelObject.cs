using UnityEngine;

/// <summary>
/// A level asset: its layout, its background and the cells where the players and items start.
/// </summary>
public class LevelObject : ScriptableObject
{
    public TextAsset CSV;
    public Texture Background;
    public Vector2Int WhitePlayerSpawnCoordinates;
    public Vector2Int BlackPlayerSpawnCoordinates;
    public Vector2Int ScissorItemSpawnCoordinates;
    public Vector2Int KeyItemSpawnCoordinates;
}
