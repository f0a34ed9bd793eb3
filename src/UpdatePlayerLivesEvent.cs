/// <summary>
/// Pairs a player type with an integer UpdateValue; both fields are public and writable.
/// </summary>
public class UpdatePlayerLivesEvent
{
    public Data.PlayerType PlayerType;
    public int UpdateValue;

    public UpdatePlayerLivesEvent(Data.PlayerType playerType, int updateValue)
    {
        PlayerType = playerType;
        UpdateValue = updateValue;
    }
}
