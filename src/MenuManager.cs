using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject lensFlares;
    public GameObject particles;

    private static MenuManager _ins;
    public static MenuManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(MenuManager)) as MenuManager;
            }
            return _ins;
        }
    }

    /// <summary>
    /// The saved quality applies from the start of the level.
    /// </summary>
    private void Start()
    {
        GraphicQualityChanged();
    }

    /// <summary>
    /// Writes the texts that code put on screen again, in the new language.
    /// </summary>
    public void LanguageChanged()
    {
        SettingManager.ins.SetQualitySettings();
        SettingManager.ins.SetGooglePlus();
    }

    /// <summary>
    /// Lens flares show from quality 2 and particles from quality 1, as the settings page says.
    /// </summary>
    public void GraphicQualityChanged()
    {
        int quality = UserPrefs.GetInt("Quality", 1);
        lensFlares.SetActive(quality >= 2);
        particles.SetActive(quality >= 1);
    }
}
