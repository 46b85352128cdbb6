using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject lensFlares;
    public GameObject particles;
    public GameObject touchControls;
    public GameObject gameGui;

    private static GameManager _ins;
    public static GameManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(GameManager)) as GameManager;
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

    public void GraphicQualityChanged()
    {
        int quality = UserPrefs.GetInt("Quality", 1);
        lensFlares.SetActive(quality >= 2);
        particles.SetActive(quality >= 1);
    }

    /// <summary>
    /// The on-screen buttons show for touch and sensor control, mirrored for the left hand.
    /// </summary>
    public void SetControlButtons()
    {
        touchControls.SetActive(MainManager.currentControl != Controls.Mouse);
        touchControls.transform.localScale = new Vector3(MainManager.currentHand == Hands.Left ? -1f : 1f, 1f, 1f);
    }

    public void GameStart()
    {
        gameGui.SetActive(true);
        SetControlButtons();
    }
}
