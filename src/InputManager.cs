using UnityEngine;

/// <summary>
/// Each direction event is named after its key. W, A, S, D move the white player and the arrows
/// the black one; Space held with a direction key is the in-sync press.
/// </summary>
public class InputManager
{
    public static KeyCode WhitePlayerUpEvent = KeyCode.W;
    public static KeyCode WhitePlayerRightEvent = KeyCode.D;
    public static KeyCode WhitePlayerDownEvent = KeyCode.S;
    public static KeyCode WhitePlayerLeftEvent = KeyCode.A;
    public static KeyCode BlackPlayerUpEvent = KeyCode.UpArrow;
    public static KeyCode BlackPlayerRightEvent = KeyCode.RightArrow;
    public static KeyCode BlackPlayerDownEvent = KeyCode.DownArrow;
    public static KeyCode BlackPlayerLeftEvent = KeyCode.LeftArrow;

    private KeyCode[] _directionKeys =
    {
        WhitePlayerUpEvent, WhitePlayerRightEvent, WhitePlayerDownEvent, WhitePlayerLeftEvent,
        BlackPlayerUpEvent, BlackPlayerRightEvent, BlackPlayerDownEvent, BlackPlayerLeftEvent
    };

    /// <summary>
    /// Raises the event of every direction key pressed down in this frame.
    /// </summary>
    public void Update()
    {
        foreach (var key in _directionKeys)
        {
            if (Input.GetKeyDown(key))
            {
                EventManager.TriggerEvent(key.ToString(), new KeyPressedEvent(Input.GetKey(KeyCode.Space)));
            }
        }
    }
}
