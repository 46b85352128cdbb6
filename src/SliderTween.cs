using UnityEngine;

/// <summary>
/// Moves a slider toward the value last set, at speed units a second.
/// </summary>
public class SliderTween : MonoBehaviour
{
    public UISlider slider;
    public float sliderValue;
    public float speed = 2f;

    private float targetValue;

    public void SetValues(float target)
    {
        targetValue = target;
    }

    /// <summary>
    /// Shows sliderValue at once and stops there.
    /// </summary>
    public void Reset()
    {
        targetValue = sliderValue;
        slider.value = sliderValue;
    }

    private void Update()
    {
        float step = Time.deltaTime * speed;
        sliderValue = Mathf.Clamp(targetValue, sliderValue - step, sliderValue + step);
        slider.value = sliderValue;
    }
}
