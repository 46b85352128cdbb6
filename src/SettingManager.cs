/*
 * Drives the settings popup. On Awake it builds one language toggle per known language and
 * restores saved volumes, vibration, notifications, quality, view sensitivity, hand and control
 * scheme from UserPrefs into the UI. It then applies controls, quality and Google Play sign-in
 * state. UI callbacks write each change back to UserPrefs and push it to MainManager and
 * SoundManager, and also to CharacterManager and GameManager when the Game scene is loaded. While
 * enabled it listens for GPGManager sign-in, failure and sign-out events to refresh the account
 * row, and quality changes and data reset both end by quitting the application.
 */
using Prime31;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarnodorTools;

public class SettingManager : MonoBehaviour
{
    public GameObject generalObj;
    public GameObject controlsObj;
    public GameObject graphicsObj;

    public UILabel langLabel;
    public GameObject langList;
    public GameObject langListBg;
    public GameObject langItem;

    public Texture2D googlePlusTexture;
    public UITexture googlePlusPhoto;
    public UILabel googlePlusLabel;
    public UISprite googlePlusIcon;

    public UISlider viewSlider;
    public UIToggle handToggle;
    public GameObject sensorInfo;
    public GameObject controlsList;
    public GameObject[] controlsItems;
    public UIToggle[] tabToggles;
    public UISprite touchControlSprite;
    public UISprite sensorControlSprite;

    [HideInInspector]
    public bool popupState;
    /// <summary>
    /// Index of the selected control scheme: SetControls maps 0 to touch, 1 to sensor and 2 to
    /// mouse. It also selects a page in controlsItems.
    /// </summary>
    [HideInInspector]
    public int currentControl;

    /// <summary>
    /// Fetched in Start, so Show and Close rely on Start having run.
    /// </summary>
    private Animator anim;

    private static SettingManager _ins;
    public static SettingManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(SettingManager)) as SettingManager;
            }
            return _ins;
        }
    }

    private void Awake()
    {
        InitSettings();
    }

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Order matters: ListLanguages must create the language items before the saved language toggle
    /// is looked up by name.
    /// </summary>
    private void InitSettings()
    {
        ListLanguages();

        currentControl = UserPrefs.GetInt("CurrentControl", 0);
        // Each control page is 925 units wide. The list shifts left and the panel clip moves right
        // by the same amount, keeping the selected page in view. For example, control 2 gives an x
        // of -1850 and a clip offset of 1850.
        controlsList.transform.localPosition = new Vector3(currentControl * -925, controlsList.transform.localPosition.y, controlsList.transform.localPosition.z);
        controlsList.GetComponent<UIPanel>().clipOffset = new Vector2(currentControl * 925, controlsList.GetComponent<UIPanel>().clipOffset.y);

        MainManager.vibration = UserPrefs.GetBool("Vibration", true);

        string defLang = "English";
        // Picks the system language when its enum name equals a known language name, otherwise
        // English.
        foreach (string s in Localization.knownLanguages)
        {
            if (s == Application.systemLanguage.ToString())
            {
                defLang = s;
            }
        }
        // "-" marks a first run, and only then is the default language stored and applied.
        if (UserPrefs.GetString("Language", "-") == "-")
        {
            UserPrefs.SetString("Language", defLang);
            Localization.language = defLang;
        }
        // ListLanguages names each item after its language, so the stored name finds the matching
        // toggle.
        GetChild.Toggle(langList, UserPrefs.GetString("Language", "English")).Set(true, true);
        GetChild.Slider(generalObj, "MusicSlider").value = UserPrefs.GetFloat("MusicVolume", 0.7f);
        GetChild.Slider(generalObj, "SoundSlider").value = UserPrefs.GetFloat("SoundVolume", 0.7f);
        GetChild.Toggle(generalObj, "VibrationToggle").startsActive = MainManager.vibration;
        GetChild.Toggle(generalObj, "NotificationToggle").startsActive = UserPrefs.GetBool("Notifications", true);
        // Selects the toggle named GrpLevel0..GrpLevel3 for the saved quality, default 1.
        GetChild.Toggle(graphicsObj, "GrpLevel" + UserPrefs.GetInt("Quality", 1)).Set(true, false);
        viewSlider.value = UserPrefs.GetFloat("ViewSensitivity", 0.5f);
        handToggle.startsActive = UserPrefs.GetBool("LeftHand", false);

        ShowLangList();
        SetControls();
        SetQualitySettings();
        SetGooglePlus();
    }

    private void OnEnable()
    {
        // Handlers are attached only while enabled and removed in OnDisable, so a disabled popup
        // stops reacting to sign-in changes.
        GPGManager.authenticationSucceededEvent += AuthenticationSucceeded;
        GPGManager.authenticationFailedEvent += AuthenticationFailed;
        GPGManager.userSignedOutEvent += SignOutSucceeded;
    }

    private void OnDisable()
    {
        GPGManager.authenticationSucceededEvent -= AuthenticationSucceeded;
        GPGManager.authenticationFailedEvent -= AuthenticationFailed;
        GPGManager.userSignedOutEvent -= SignOutSucceeded;
    }

    /// <summary>
    /// Success clears rejectedSignIn, while failure and sign-out set it; each handler then
    /// refreshes the account row.
    /// </summary>
    private void AuthenticationSucceeded(string param)
    {
        MainManager.rejectedSignIn = false;
        SetGooglePlus();
    }
    
    private void AuthenticationFailed(string param)
    {
        MainManager.rejectedSignIn = true;
        SetGooglePlus();
    }

    private void SignOutSucceeded()
    {
        MainManager.rejectedSignIn = true;
        SetGooglePlus();
    }

    /// <summary>
    /// Stacks items 55 units apart going down, so the third language sits at y -110.
    /// </summary>
    private void ListLanguages()
    {
        int i = 0;
        foreach (string l in Localization.knownLanguages)
        {
            GameObject lang = Instantiate(langItem) as GameObject;
            lang.name = l;
            lang.transform.parent = langList.transform;
            lang.transform.localPosition = new Vector3(0f, i * -55f, 0f);
            lang.transform.localScale = Vector3.one;
            GetChild.Label(lang, "Label").text = l;
            lang.SetActive(true);
            i++;
        }
    }

    /// <summary>
    /// Applies currentControl to MainManager and the UI. Gyro support first decides between showing
    /// sensor info and the view slider. Touch and mouse then force the slider visible, while sensor
    /// keeps the gyro-based choice. Values outside 0..2 select no scheme.
    /// </summary>
    private void SetControls()
    {
        if (Gyro.isSuppported)
        {
            sensorInfo.SetActive(true);
            viewSlider.gameObject.SetActive(false);
        }
        else
        {
            sensorInfo.SetActive(false);
            viewSlider.gameObject.SetActive(true);
        }

        if (currentControl == 0)
        {
            MainManager.currentControl = Controls.Touch;
            sensorInfo.SetActive(false);
            viewSlider.gameObject.SetActive(true);
            handToggle.gameObject.SetActive(true);
            Screen.showCursor = false;
        }
        else if (currentControl == 1)
        {
            MainManager.currentControl = Controls.Sensor;
            handToggle.gameObject.SetActive(true);
            // Sensor activation goes through CharacterManager, which is only addressed in the Game
            // scene.
            if (Application.loadedLevelName == "Game")
            {
                CharacterManager.ins.SensorActivate();
            }
            Screen.showCursor = false;
        }
        else if (currentControl == 2)
        {
            MainManager.currentControl = Controls.Mouse;
            sensorInfo.SetActive(false);
            viewSlider.gameObject.SetActive(true);
            handToggle.gameObject.SetActive(false);
            Screen.showCursor = true;
        }

        // Records the active scheme name as analytics dimension 1.
        Analytics.SetDimension(1, MainManager.currentControl.ToString());

        if (Application.loadedLevelName == "Game")
        {
            CharacterManager.ins.ViewSensitivityChanged();
            GameManager.ins.SetControlButtons();
        }
    }

    /// <summary>
    /// Saves the sensitivity, and in the Game scene the character picks up the change at once.
    /// </summary>
    public void ViewSensivityOnChange(float val)
    {
        UserPrefs.SetFloat("ViewSensitivity", val);
        if (Application.loadedLevelName == "Game")
        {
            CharacterManager.ins.ViewSensitivityChanged();
        }
    }
    
    /// <summary>
    /// true means left hand, which mirrors the touch and sensor sprites horizontally. The choice is
    /// saved and, in the Game scene, the control buttons are rebuilt.
    /// </summary>
    public void SetHands(bool value)
    {
        handToggle.Set(value, false);
        if (value)
        {
            MainManager.currentHand = Hands.Left;
            touchControlSprite.flip = UIBasicSprite.Flip.Horizontally;
            sensorControlSprite.flip = UIBasicSprite.Flip.Horizontally;
            UserPrefs.SetBool("LeftHand", true);
        }
        else
        {
            MainManager.currentHand = Hands.Right;
            touchControlSprite.flip = UIBasicSprite.Flip.Nothing;
            sensorControlSprite.flip = UIBasicSprite.Flip.Nothing;
            UserPrefs.SetBool("LeftHand", false);
        }

        if (Application.loadedLevelName == "Game")
        {
            GameManager.ins.SetControlButtons();
        }

        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
    }

    public void Show()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        popupState = true;
        anim.Play("PopupOpen");

        Analytics.LogScreen("Settings");
    }

    public void Close()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        popupState = false;
        anim.Play("PopupClose");
    }

    /// <summary>
    /// Acts only when a tab turns on. It hides all three panels, then shows the one matching the
    /// tab object's name, so tabs must be named TabGeneral, TabControls or TabGraphics.
    /// </summary>
    public void SettingTab(GameObject obj, bool state)
    {
        if (state)
        {
            generalObj.SetActive(false);
            controlsObj.SetActive(false);
            graphicsObj.SetActive(false);

            if (obj.name == "TabGeneral") generalObj.SetActive(true);
            else if (obj.name == "TabControls") controlsObj.SetActive(true);
            else if (obj.name == "TabGraphics") graphicsObj.SetActive(true);

            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

            Analytics.LogScreen("Settings " + obj.name);
        }
    }

	/// <summary>
	/// A volume of 0 stops the music. Any positive value resumes it after the new volume is
	/// applied.
	/// </summary>
	public void MusicVolumeOnChange(float val)
    {
        UserPrefs.SetFloat("MusicVolume", val);
        SoundManager.ins.MusicVolumeChanged(val);

        if (val > 0)
        {
            SoundManager.ins.ResumeMusic();
        }
        else
        {
            SoundManager.ins.StopMusic();
        }
	}
	
    public void SoundsVolumeOnChange(float val)
    {
        UserPrefs.SetFloat("SoundVolume", val);
        SoundManager.ins.SfxVolumeChanged(val);
    }

    public void VibrationOnChange(bool val)
    {
        MainManager.vibration = val;
        UserPrefs.SetBool("Vibration", val);
        if (val)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        }
        else
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
    }

    /// <summary>
    /// Turning notifications on reschedules all of them, and turning them off cancels them.
    /// </summary>
    public void NotificationsOnChange(bool val)
    {
        UserPrefs.SetBool("Notifications", val);
        if (val)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            MainManager.SetupAllNotifications();
        }
        else
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
            MainManager.CancelAllNotifications();
        }
    }

    /// <summary>
    /// Reacts only to a toggle turning on. OK finds which of the four quality toggles is on, with a
    /// later one overriding an earlier one. It saves that level, applies shader and labels, tells
    /// the menu and game managers, sets Unity's quality level and quits. Cancel reselects the
    /// toggle for the saved quality so the UI matches storage.
    /// </summary>
    public void GraphicOnChange(bool val)
    {
        if (val)
        {
            MessageBox.Show("GraphicsMessage", MessageBoxTypes.YesNo, AlertTypes.Info);
            MessageBox.messageOk += delegate ()
            {
                int newGraph = 0;
                if (GetChild.Toggle(graphicsObj, "GrpLevel0").value) { newGraph = 0; }
                if (GetChild.Toggle(graphicsObj, "GrpLevel1").value) { newGraph = 1; }
                if (GetChild.Toggle(graphicsObj, "GrpLevel2").value) { newGraph = 2; }
                if (GetChild.Toggle(graphicsObj, "GrpLevel3").value) { newGraph = 3; }
                UserPrefs.SetInt("Quality", newGraph);

                SetQualitySettings();
                if (MenuManager.ins != null) { MenuManager.ins.GraphicQualityChanged(); }
                if (GameManager.ins != null) { GameManager.ins.GraphicQualityChanged(); }

                QualitySettings.SetQualityLevel(newGraph, true);
                Application.Quit();
            };
            MessageBox.messageCancel += delegate ()
            {
                GetChild.Toggle(graphicsObj, "GrpLevel" + UserPrefs.GetInt("Quality", 1)).Set(true, false);
            };
        }
    }

    /// <summary>
    /// Maps quality 0..3 to a shader maximum LOD of 200, 300, 400 or unlimited, and to the labels
    /// and toggles on the graphics tab. Any other value leaves them unchanged.
    /// </summary>
    public void SetQualitySettings()
    {
        int quality = UserPrefs.GetInt("Quality", 1);
        if (quality == 0)
        {
            Shader.globalMaximumLOD = 200;
            GetChild.Label(graphicsObj, "Texture", "Value").text = Localization.Get("Low");
            GetChild.Label(graphicsObj, "AntiAliasing", "Value").text = Localization.Get("Disabled");
            GetChild.Toggle(graphicsObj, "LensFlare").Set(false, false);
            GetChild.Toggle(graphicsObj, "Particles").Set(false, false);
        }
        else if (quality == 1)
        {
            Shader.globalMaximumLOD = 300;
            GetChild.Label(graphicsObj, "Texture", "Value").text = Localization.Get("Middle");
            GetChild.Label(graphicsObj, "AntiAliasing", "Value").text = Localization.Get("Disabled");
            GetChild.Toggle(graphicsObj, "LensFlare").Set(false, false);
            GetChild.Toggle(graphicsObj, "Particles").Set(true, false);
        }
        else if (quality == 2)
        {
            Shader.globalMaximumLOD = 400;
            GetChild.Label(graphicsObj, "Texture", "Value").text = Localization.Get("High");
            GetChild.Label(graphicsObj, "AntiAliasing", "Value").text = "2x";
            GetChild.Toggle(graphicsObj, "LensFlare").Set(true, false);
            GetChild.Toggle(graphicsObj, "Particles").Set(true, false);
        }
        else if (quality == 3)
        {
            Shader.globalMaximumLOD = int.MaxValue;
            GetChild.Label(graphicsObj, "Texture", "Value").text = Localization.Get("High");
            GetChild.Label(graphicsObj, "AntiAliasing", "Value").text = "4x";
            GetChild.Toggle(graphicsObj, "LensFlare").Set(true, false);
            GetChild.Toggle(graphicsObj, "Particles").Set(true, false);
        }
    }

    private void ShowLangList()
    {
        langList.SetActive(true);
        langListBg.SetActive(true);
    }

    public void HideLangList()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        langList.SetActive(false);
        langListBg.SetActive(false);
    }

    /// <summary>
    /// When signed in, shows the player name and a logout icon and starts loading the avatar.
    /// Otherwise it restores the default picture if one is set and shows the login button.
    /// </summary>
    public void SetGooglePlus()
    {
        if (PlayCenter.IsSignedIn())
        {
            MainManager.playerName = PlayGameServices.getLocalPlayerInfo().name;
            googlePlusLabel.text = MainManager.playerName;
            googlePlusIcon.spriteName = "icon_logout";

            StartCoroutine(DownloadGooglePlusPhoto());
        }
        else
        {
            if (googlePlusTexture != null)
            {
                googlePlusPhoto.mainTexture = googlePlusTexture;
            }
            googlePlusLabel.text = Localization.Get("GoogleLoginBtn");
            googlePlusIcon.spriteName = "icon_login";
        }
    }
    
    /// <summary>
    /// Rechecks sign-in, then waits for the avatar download. On error the current picture is kept.
    /// </summary>
    private IEnumerator DownloadGooglePlusPhoto()
    {
        if (PlayCenter.IsSignedIn())
        {
            WWW photo = new WWW(PlayGameServices.getLocalPlayerInfo().avatarUrl);
            yield return photo;
            if (photo.error == null)
            {
                googlePlusPhoto.mainTexture = photo.texture;
                googlePlusPhoto.height = 50;
            }
        }
    }

    public void BtnLanguageSelect()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ShowLangList();
    }

    /// <summary>
    /// Only a toggle turning on acts. obj.name is the language because ListLanguages names items
    /// that way.
    /// </summary>
    public void BtnLanguageItem(GameObject obj, bool value)
    {
        if (value)
        {
            UserPrefs.SetString("Language", obj.name);
            Localization.language = UserPrefs.GetString("Language", "English");
            langLabel.text = GetChild.Label(obj, "Label").text;
            HideLangList();

            if (MenuManager.ins != null)
            {
                MenuManager.ins.LanguageChanged();
            }

            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
    }

    /// <summary>
    /// On confirmation, notifications and all prefs are cleared, then ResetApplication runs after
    /// 0.5 s. Invoke finds that method by its name string, so renaming it breaks the reset.
    /// </summary>
    public void BtnResetAllData()
    {
        MessageBox.Show(Localization.Get("ResetConfirm"), MessageBoxTypes.YesNo, AlertTypes.Question);
        MessageBox.messageOk += delegate () {
            ResetAllData();
            Invoke("ResetApplication", 0.5f);
        };
    }

    /// <summary>
    /// When signed in, signs out and resets the account row at once. Otherwise it clears
    /// rejectedSignIn and starts authentication, whose result arrives through the GPGManager
    /// events.
    /// </summary>
    public void BtnGoogleLogin()
    {
        if (PlayCenter.IsSignedIn())
        {
            PlayCenter.SignOut();
            googlePlusPhoto.mainTexture = googlePlusTexture;
            googlePlusLabel.text = Localization.Get("GoogleLoginBtn");
            googlePlusIcon.spriteName = "icon_login";
        } else
        {
            MainManager.rejectedSignIn = false;
            PlayCenter.Authenticate();
        }
    }

    private void ResetApplication()
    {
        MessageBox.Show("ResetMessage", MessageBoxTypes.OnlyOk, AlertTypes.Info);
        MessageBox.messageOk += delegate () {
            Application.Quit();
        };
    }

    private void ResetAllData()
    {
        MainManager.CancelAllNotifications();
        UserPrefs.DeleteAll();
    }

    /// <summary>
    /// Cycles forward with wrap-around, so with three items 2 goes to 0. It centers the page, saves
    /// the index and then applies the scheme.
    /// </summary>
    public void BtnNextControl()
    {
        if (currentControl < controlsItems.Length - 1)
        {
            currentControl++;
        }
        else
        {
            currentControl = 0;
        }
        controlsItems[currentControl].GetComponent<UICenterOnClick>().OnClick();
        UserPrefs.SetInt("CurrentControl", currentControl);

        SetControls();

        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
    }

    /// <summary>
    /// Cycles backward, so 0 wraps to the last item.
    /// </summary>
    public void BtnPrevControl()
    {
        if (currentControl > 0)
        {
            currentControl--;
        }
        else
        {
            currentControl = controlsItems.Length - 1;
        }
        controlsItems[currentControl].GetComponent<UICenterOnClick>().OnClick();
        UserPrefs.SetInt("CurrentControl", currentControl);

        SetControls();

        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
    }
}
