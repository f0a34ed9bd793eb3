/// <summary>
/// ItemManager takes Item off its cell and gives it to Player's type.
/// </summary>
public class PickUpItemEvent
{
    public PlayerMonoObject Player;
    public Data.ItemType Item;

    public PickUpItemEvent(PlayerMonoObject player, Data.ItemType item)
    {
        Player = player;
        Item = item;
    }
}
