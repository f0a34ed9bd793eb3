/// <summary>
/// Sent with direction-key events; IsInSyncPressed records whether Space was held.
/// </summary>
public class KeyPressedEvent
{
    public bool IsInSyncPressed;

    public KeyPressedEvent(bool isInSyncPressed)
    {
        IsInSyncPressed = isInSyncPressed;
    }
}
