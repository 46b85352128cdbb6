/*
 * Holds the view sensitivity, reloads it from the saved ViewSensitivity preference when asked, and
 * switches the gyroscope on.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    public float viewSensitivity = 0.5f;

    private static CharacterManager _ins;
    public static CharacterManager ins
    {
        get
        {
            if (_ins == null)
            {
                // Cached after the first hit; a miss is searched again next time.
                _ins = FindObjectOfType(typeof(CharacterManager)) as CharacterManager;
            }
            return _ins;
        }
    }

    public void SensorActivate()
    {
        Input.gyro.enabled = true;
    }

    public void ViewSensitivityChanged()
    {
        viewSensitivity = UserPrefs.GetFloat("ViewSensitivity", 0.5f);
    }
}
