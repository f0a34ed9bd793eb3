/// <summary>
/// Core raises it when a player type's lives reach exactly zero.
/// </summary>
public class PlayerDiedEvent
{
    public Data.PlayerType PlayerType;

    public PlayerDiedEvent(Data.PlayerType playerType)
    {
        PlayerType = playerType;
    }
}
