/// <summary>
/// The beat of the music that a move hit.
/// </summary>
public class MusicNode
{
    public int Beat;

    public MusicNode(int beat)
    {
        Beat = beat;
    }
}
