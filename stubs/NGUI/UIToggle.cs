// Stand-in for NGUI's UIToggle: a check box or radio button that reports its changes to a handler.
using System;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// The toggle whose handler is running.
    /// </summary>
    public static UIToggle current;

    /// <summary>
    /// Toggles of one group other than 0 act as radio buttons.
    /// </summary>
    public int group;
    public bool startsActive;
    public Action<bool> onChange;

    private bool state;

    public bool value
    {
        get { return state; }
        set { Set(value, true); }
    }

    /// <summary>
    /// Reports a change to the handler only when notify is true. Before Start it also sets the
    /// state the toggle starts in. Switching on switches the rest of the group off, with the same
    /// notify.
    /// </summary>
    public void Set(bool state, bool notify)
    {
        if (!started)
        {
            startsActive = state;
        }
        if (this.state == state)
        {
            return;
        }
        this.state = state;
        if (state && group != 0)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                UIToggle other = go.GetComponent<UIToggle>();
                if (other != null && other != this && other.group == group && other.state)
                {
                    other.Set(false, notify);
                }
            }
        }
        if (notify && onChange != null)
        {
            UIToggle previous = current;
            current = this;
            onChange(state);
            current = previous;
        }
    }

    private void Start()
    {
        if (startsActive != state)
        {
            Set(startsActive, true);
        }
    }
}

/// <summary>
/// NGUI's slider: value runs 0 to 1, starting at 1; a change is reported to the handler.
/// </summary>
public class UISlider : MonoBehaviour
{
    public Action<float> onChange;

    private float state = 1f;

    public float value
    {
        get { return state; }
        set
        {
            if (state != value)
            {
                state = value;
                if (onChange != null)
                {
                    onChange(value);
                }
            }
        }
    }
}

/// <summary>
/// NGUI's UICenterOnClick: centres the nearest parent UIPanel on this item.
/// </summary>
public class UICenterOnClick : MonoBehaviour
{
    public void OnClick()
    {
        Transform t = transform.parent;
        while (t != null && t.GetComponent<UIPanel>() == null)
        {
            t = t.parent;
        }
        UIPanel panel = t.GetComponent<UIPanel>();
        float x = transform.localPosition.x;
        panel.transform.localPosition = new Vector3(-x, panel.transform.localPosition.y, panel.transform.localPosition.z);
        panel.clipOffset = new Vector2(x, panel.clipOffset.y);
    }
}
