/*
 * Per-player component holding grid coordinates, lives and a set of state flags, and spinning an
 * attached item belt every frame. Setup restores Alive and three lives, and PlayerState is then
 * changed as bit flags through the Set, UnSet and Contains methods.
 */
using UnityEngine;

public class PlayerMonoObject : MonoBehaviour
{
    public Data.PlayerType PlayerType;
    public Vector2Int IndexCoordinates { get; private set; }
    public int LivesLeft { get; private set; }

    public GameObject RotatingItemBelt;

    private float _speedFactor = 30f;

    public Data.PlayerState PlayerState;

    public void Setup(Data.PlayerType playerType, Vector2Int indexCoordinate)
    {
        PlayerType = playerType;
        IndexCoordinates = indexCoordinate;
        // Assigned rather than combined, so any Mixed or Dead flags from an earlier level are
        // cleared.
        PlayerState = Data.PlayerState.Alive;
        LivesLeft = 3;
    }

    public void Update()
    {
        // Adds _speedFactor degrees per second about y; for example, a 0.02 s frame turns the belt
        // 0.6 degrees.
        RotatingItemBelt.transform.eulerAngles = new Vector3(0, RotatingItemBelt.transform.localEulerAngles.y + Time.deltaTime * _speedFactor, 0);
    }

    public void UpdateCoordinates(Vector2Int newCoordinates)
    {
        // Adds the offset with no bounds check; callers clamp it at the grid edges.
        IndexCoordinates = new Vector2Int(IndexCoordinates.x + newCoordinates.x, IndexCoordinates.y + newCoordinates.y);
    }

    public void UpdateLife(int i)
    {
        // Lives can go to zero or below here; each change is broadcast with the new total.
        LivesLeft += i;
        EventManager.TriggerEvent("UpdateLivesUIEvent", new UpdateLivesUIEvent(PlayerType, LivesLeft));
    }

    public void SetPlayerState(Data.PlayerState playerState)
    {
        PlayerState |= playerState;
    }

    public void UnSetPlayerState(Data.PlayerState playerState)
    {
        PlayerState &= ~playerState;
    }

    public bool PlayerStateContains(Data.PlayerState playerState)
    {
        // True only when every bit of the argument is set; a combined value requires all of its
        // flags.
        return (PlayerState & playerState) == playerState;
    }
}
