// Stand-in for NGUI's widgets: UIWidget, UILabel, UITexture, UIBasicSprite, UISprite and UIPanel.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIBasicSprite : UIWidget
{
    /// <summary>
    /// NGUI also has Vertically and Both, but this stub lacks them.
    /// </summary>
    public enum Flip
    {
        Nothing,
        Horizontally
    }

    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = string.Empty;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector2 clipOffset;
}
