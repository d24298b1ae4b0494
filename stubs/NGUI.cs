// Stand-in for the NGUI widgets that the scripts use: UILabel, UISprite and UIButtonMessage.
// Nothing is drawn: the host reads the labels and sprites, and sends the input events
// (OnPress(true), OnPress(false), then OnClick for a tap) to the object under the pointer.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
    public Color color = Color.white;
}

/// <summary>
/// Sends functionName, with its own gameObject, to target when the event matches its trigger.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnPress(bool isPressed)
    {
        if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease))
        {
            Send();
        }
    }

    void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    void Send()
    {
        target.SendMessage(functionName, gameObject);
    }
}
