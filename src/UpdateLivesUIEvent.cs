/// <summary>
/// Core logs LivesLeft for PlayerType and raises PlayerDiedEvent when it is zero.
/// </summary>
public class UpdateLivesUIEvent
{
    public Data.PlayerType PlayerType;
    public int LivesLeft;

    public UpdateLivesUIEvent(Data.PlayerType playerType, int livesLeft)
    {
        PlayerType = playerType;
        LivesLeft = livesLeft;
    }
}
