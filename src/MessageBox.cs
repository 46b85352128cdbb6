using System;

/// <summary>
/// The message popup. Show forgets the handlers of the message before; a button hides the popup,
/// forgets both handlers and then calls the one pressed, which may open the next message.
/// </summary>
public static class MessageBox
{
    public static event Action messageOk;
    public static event Action messageCancel;

    public static bool visible;
    public static string text;
    public static MessageBoxTypes type;

    /// <summary>
    /// message is a Localization key or an already localised text.
    /// </summary>
    public static void Show(string message, MessageBoxTypes boxType, AlertTypes alertType)
    {
        text = Localization.Get(message);
        type = boxType;
        visible = true;
        messageOk = null;
        messageCancel = null;
    }

    public static void BtnOk()
    {
        Action pressed = messageOk;
        Hide();
        if (pressed != null)
        {
            pressed();
        }
    }

    public static void BtnCancel()
    {
        Action pressed = messageCancel;
        Hide();
        if (pressed != null)
        {
            pressed();
        }
    }

    private static void Hide()
    {
        visible = false;
        messageOk = null;
        messageCancel = null;
    }
}
