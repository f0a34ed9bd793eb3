using UnityEngine;

/// <summary>
/// One tile of the grid: its floor type decides who may step on it, and it records what stands on
/// it.
/// </summary>
public class FloorMonoObject : MonoBehaviour
{
    private float _spacing = 10f;

    private Data.FloorType _floorType;
    private (int x, int y) _cell;
    private Data.OccupyingOwner _occupyingOwner;

    public void Setup(Data.FloorType floorType, (int x, int y) cell)
    {
        _floorType = floorType;
        _cell = cell;
        transform.position = new Vector3(cell.x * _spacing, 0, cell.y * _spacing);
    }

    /// <summary>
    /// False when a player steps on the other player's colour; else true, with the condition the
    /// floor sets.
    /// </summary>
    public bool CheckIsMovePossible(PlayerMonoObject player, out Data.Conditions condition)
    {
        condition = _floorType == Data.FloorType.Rhythm ? Data.Conditions.IsSameRhythm
            : _floorType == Data.FloorType.Item ? Data.Conditions.HasItem
            : Data.Conditions.None;
        return !(player.PlayerType == Data.PlayerType.White && _floorType == Data.FloorType.Black
            || player.PlayerType == Data.PlayerType.Black && _floorType == Data.FloorType.White);
    }

    public void SetOccupyingOwner(Data.OccupyingOwner occupyingOwner)
    {
        _occupyingOwner = occupyingOwner;
    }

    public void UnSetOccupyingOwner(Data.OccupyingOwner occupyingOwner)
    {
        _occupyingOwner &= ~occupyingOwner;
    }

    public bool OccupyingOwnerContains(Data.OccupyingOwner occupyingOwner)
    {
        return (_occupyingOwner & occupyingOwner) == occupyingOwner;
    }

    public void UpdateFloor(PlayerMonoObject player, MusicNode musicNode)
    {
        var beat = musicNode == null ? "" : " on beat " + musicNode.Beat;
        Debug.Log($"FloorMonoObject:: {player.PlayerType} player on {_floorType} floor at ({_cell.x}, {_cell.y}){beat}");
    }
}
