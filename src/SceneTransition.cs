/*
 * Persistent fade-and-load controller. GoToGame or GoToMenu fades a black panel in, then loads the
 * target scene asynchronously while Update drives a loading slider. After the Game scene finishes
 * loading, the loaded GUI waits for TabContinue, which hides the screen and starts the game. state
 * stays true from the request until then, or until a non-Game scene finishes loading.
 */
using UnityEngine;
using System.Collections;

public class SceneTransition : MonoBehaviour {
    public GameObject blackScreen;
    public UIPanel blackScreenPanel;
    public SliderTween loadingSlider;
    public GameObject loadingGui;
    public GameObject loadedGui;
    public GameObject posterGui;
    public GameObject[] gameHints;

    [HideInInspector]
    public bool state;

    private AsyncOperation sceneOperation;
    private string loadScene = "Menu";
    private bool loading;

    private static SceneTransition _ins;
    public static SceneTransition ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(SceneTransition)) as SceneTransition;
            }
            return _ins;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Polls the async load each frame while loading and passes its progress to the slider. On
    /// completion it snaps the slider to 1 and clears loading, so this branch runs once per load.
    /// </summary>
    private void Update()
    {
        if (loading)
        {
            if (!sceneOperation.isDone)
            {
                loadingSlider.SetValues(sceneOperation.progress);
            }
            else
            {
                loadingSlider.SetValues(1f);
                loading = false;
                loadingGui.SetActive(false);
                if (Application.loadedLevelName == "Game") {
                    loadedGui.SetActive(true);
                } else {
                    state = false;
                }
            }
        }
    }

    public void GoToGame()
    {
        state = true;
        // The slider is reset before the fade so each load starts from zero.
        loadingSlider.sliderValue = 0f;
        loadingSlider.Reset();
        loadScene = "Game";
        StartCoroutine(DarkingScreen());
    }

    public void GoToMenu()
    {
        state = true;
        loadingSlider.sliderValue = 0f;
        loadingSlider.Reset();
        loadScene = "Menu";
        StartCoroutine(DarkingScreen());
    }

    private void GoToScene()
    {
        loading = true;
        sceneOperation = Application.LoadLevelAsync(loadScene);
    }

    /// <summary>
    /// Ends a Game transition: hides the black screen and starts the game.
    /// </summary>
    public void TabContinue()
    {
        state = false;
        blackScreen.SetActive(false);
        GameManager.ins.GameStart();
    }

    /// <summary>
    /// Raises alpha by 3 × deltaTime each frame, so the fade takes about a third of a second. Alpha
    /// is then pinned to 1 and one more frame passes before the load starts, so the screen is fully
    /// black first.
    /// </summary>
    private IEnumerator DarkingScreen()
    {
        while (blackScreenPanel.alpha < 1f)
        {
            yield return new WaitForEndOfFrame();
            blackScreenPanel.alpha += Time.deltaTime * 3f;
        }
        blackScreenPanel.alpha = 1;
        yield return new WaitForEndOfFrame();
        GoToScene();
    }
}
