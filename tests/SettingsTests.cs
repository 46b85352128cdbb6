/*
 * Covers SettingManager's popup and each settings page: language, volumes and vibration, graphics
 * quality, control modes and hand, view sensitivity, Google sign-in, and resetting all data. Most
 * cases change a widget, check the effect right away, then reload the level to check that the
 * value was saved and read back.
 */
using GarnodorTools;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    // Show/Close play the animator; a tab shows its own page only.
    [Fact]
    public void PopupOpensClosesAndSwitchesPages()
    {
        Fresh.Load("Menu");
        SettingManager s = SettingManager.ins;
        s.Show();
        Assert.True(s.popupState);
        Assert.Equal("PopupOpen", s.GetComponent<Animator>().state);
        // Tab 2 shows the graphics page and tab 1 the controls page. Each switch hides the page
        // shown before.
        s.tabToggles[2].value = true;
        Assert.True(s.graphicsObj.activeSelf);
        Assert.False(s.generalObj.activeSelf);
        s.tabToggles[1].value = true;
        Assert.True(s.controlsObj.activeSelf);
        Assert.False(s.graphicsObj.activeSelf);
        s.Close();
        Assert.False(s.popupState);
        Assert.Equal("PopupClose", s.GetComponent<Animator>().state);
    }

    // A first start takes the system language; a choice is applied, saved, shown, and rewrites code-made texts.
    [Fact]
    public void LanguageDefaultsThenChoiceAppliedAndSaved()
    {
        // The system language is set before the first start so the default comes from it. It is
        // set back straight after loading so that later cases start in English.
        Application.systemLanguage = SystemLanguage.Russian;
        Fresh.Load("Menu");
        Application.systemLanguage = SystemLanguage.English;
        SettingManager s = SettingManager.ins;
        UILabel texture = GetChild.Label(s.graphicsObj, "Texture", "Value");
        Assert.Equal("Russian", PlayerPrefs.GetString("Language", "-"));
        Assert.Equal("Среднее", texture.text);
        // Choosing English applies and saves it, updates the label, closes the list, and rewrites
        // the texture-quality value that code set.
        GetChild.Toggle(s.langList, "English").value = true;
        Assert.Equal("English", Localization.language);
        Assert.Equal("English", PlayerPrefs.GetString("Language", "-"));
        Assert.Equal("English", s.langLabel.text);
        Assert.False(s.langList.activeSelf);
        Assert.Equal("Middle", texture.text);
    }

    // Volumes and vibration are saved, applied and read back; music volume 0 stops the music.
    [Fact]
    public void VolumesAndVibrationSavedAndApplied()
    {
        Fresh.Load("Menu");
        GameObject general = SettingManager.ins.generalObj;
        AudioSource music = SoundManager.ins.music;
        // A music volume of 0 stops the music and 0.4 starts it again. The sound volume reaches a
        // playing source in the pool, and the reloaded Menu reads all three settings back.
        GetChild.Slider(general, "MusicSlider").value = 0f;
        Assert.False(music.isPlaying);
        GetChild.Slider(general, "MusicSlider").value = 0.4f;
        Assert.True(music.isPlaying);
        Assert.Equal(0.4f, music.volume);
        GetChild.Slider(general, "SoundSlider").value = 0.3f;
        GetChild.Toggle(general, "VibrationToggle").value = false;
        Assert.False(MainManager.vibration);
        Assert.Contains(SoundManager.ins.pool, delegate (AudioSource a) { return a.volume == 0.3f && a.isPlaying; });
        Application.LoadLevel("Menu");
        Levels.RunUntilIdle();
        general = SettingManager.ins.generalObj;
        Assert.Equal(0.4f, GetChild.Slider(general, "MusicSlider").value);
        Assert.Equal(0.3f, GetChild.Slider(general, "SoundSlider").value);
        Assert.False(GetChild.Toggle(general, "VibrationToggle").value);
    }

    // Quality asks: cancel restores the saved toggle with no second prompt; OK saves, applies and quits; a level starts with the saved quality.
    [Fact]
    public void QualityAsksThenAppliesAndQuitsOrIsRestored()
    {
        Fresh.Load("Menu");
        GameObject g = SettingManager.ins.graphicsObj;
        // Choosing quality 3 prompts. Cancel puts the toggle back on the saved level 1, with no
        // second prompt. Choosing 0 and pressing OK saves it, sets the maximum LOD to 200, shows
        // Low, hides particles and requests a quit.
        GetChild.Toggle(g, "GrpLevel3").value = true;
        Assert.Equal(Localization.Get("GraphicsMessage"), MessageBox.text);
        MessageBox.BtnCancel();
        Assert.False(MessageBox.visible);
        Assert.True(GetChild.Toggle(g, "GrpLevel1").value);
        Assert.False(GetChild.Toggle(g, "GrpLevel3").value);
        GetChild.Toggle(g, "GrpLevel0").value = true;
        Assert.False(Application.quitRequested);
        MessageBox.BtnOk();
        Assert.Equal(0, PlayerPrefs.GetInt("Quality", -1));
        Assert.Equal(200, Shader.globalMaximumLOD);
        Assert.Equal("Low", GetChild.Label(g, "Texture", "Value").text);
        Assert.False(MenuManager.ins.particles.activeSelf);
        Assert.True(Application.quitRequested);
        // The reloaded Menu keeps flares and particles off at quality 0. With 1 saved, the Game
        // level shows particles but still no flares.
        Application.LoadLevel("Menu");
        Levels.RunUntilIdle();
        Assert.False(MenuManager.ins.lensFlares.activeSelf);
        Assert.False(MenuManager.ins.particles.activeSelf);
        UserPrefs.SetInt("Quality", 1);
        Application.LoadLevel("Game");
        Levels.RunUntilIdle();
        Assert.False(GameManager.ins.lensFlares.activeSelf);
        Assert.True(GameManager.ins.particles.activeSelf);
    }

    // Control modes cycle both ways and wrap, saved and applied; the hand mirrors sprites and buttons.
    [Fact]
    public void ControlModesAndHandSavedAndApplied()
    {
        // The gyro is off before loading so that its switch-on by the Sensor mode can be seen.
        // From Touch, previous gives Mouse, with the cursor shown and the touch buttons hidden.
        // Next runs Touch and then Sensor.
        Input.gyro.enabled = false;
        Fresh.Load("Game");
        SettingManager s = SettingManager.ins;
        GameObject buttons = GameManager.ins.touchControls;
        Assert.Equal(Controls.Touch, MainManager.currentControl);
        s.BtnPrevControl();
        Assert.Equal(Controls.Mouse, MainManager.currentControl);
        Assert.True(Screen.showCursor);
        Assert.False(buttons.activeSelf);
        s.BtnNextControl();
        Assert.Equal(Controls.Touch, MainManager.currentControl);
        Assert.False(Screen.showCursor);
        s.BtnNextControl();
        Assert.Equal(Controls.Sensor, MainManager.currentControl);
        Assert.True(Input.gyro.enabled);
        Assert.True(buttons.activeSelf);
        // The hand toggle flips the control sprite and mirrors the button group through an x scale
        // of -1.
        s.handToggle.value = true;
        Assert.Equal(UIBasicSprite.Flip.Horizontally, s.touchControlSprite.flip);
        Assert.Equal(-1f, buttons.transform.localScale.x);
        Application.LoadLevel("Game");
        Levels.RunUntilIdle();
        s = SettingManager.ins;
        Assert.Equal(-925f, s.controlsList.transform.localPosition.x);
        // After the reload, opening the controls tab and stepping one frame shows the saved hand.
        // Switching it off restores the sprite and the scale.
        s.tabToggles[1].value = true;
        Engine.Step(Levels.frameTime);
        Assert.True(s.handToggle.value);
        Assert.Equal(UIBasicSprite.Flip.Horizontally, s.sensorControlSprite.flip);
        s.handToggle.value = false;
        Assert.Equal(UIBasicSprite.Flip.Nothing, s.touchControlSprite.flip);
        Assert.Equal(1f, GameManager.ins.touchControls.transform.localScale.x);
    }

    // The view slider reads "ViewSensitivity", the key its handler saves and CharacterManager reads.
    [Fact]
    public void ViewSensitivityReadBackOnLoad()
    {
        Fresh.Load("Game");
        // The slider's value reaches CharacterManager at once, and after the reload both the
        // slider and CharacterManager read 0.8.
        SettingManager.ins.viewSlider.value = 0.8f;
        Assert.Equal(0.8f, CharacterManager.ins.viewSensitivity);
        Application.LoadLevel("Game");
        Levels.RunUntilIdle();
        Assert.Equal(0.8f, SettingManager.ins.viewSlider.value);
        Assert.Equal(0.8f, CharacterManager.ins.viewSensitivity);
    }

    // Sign-in shows the player's name and sign-out icon; sign-out restores label and icon.
    [Fact]
    public void GoogleSignInAndOut()
    {
        Fresh.Load("Menu");
        SettingManager s = SettingManager.ins;
        s.BtnGoogleLogin();
        // The first press signs in, and RunUntilIdle lets it finish. The second press signs out
        // and restores the label and icon.
        Levels.RunUntilIdle();
        Assert.True(PlayCenter.IsSignedIn());
        Assert.Equal(Prime31.PlayGameServices.getLocalPlayerInfo().name, s.googlePlusLabel.text);
        Assert.Equal("icon_logout", s.googlePlusIcon.spriteName);
        s.BtnGoogleLogin();
        Assert.False(PlayCenter.IsSignedIn());
        Assert.Equal("Sign in", s.googlePlusLabel.text);
        Assert.Equal("icon_login", s.googlePlusIcon.spriteName);
    }

    // Reset asks; OK wipes prefs and notifications, then after 0.5 s asks to quit; OK quits.
    [Fact]
    public void ResetAllDataAsksWipesAndQuits()
    {
        Fresh.Load("Menu");
        SettingManager s = SettingManager.ins;
        MainManager.SetupAllNotifications();
        Assert.NotEmpty(Notification.pending);
        // Cancel leaves the prefs in place. OK clears the prefs and pending pushes, and the quit
        // prompt appears between 0.4 s and 0.6 s, as the half-second delay requires. A quit is
        // requested only on OK.
        s.BtnResetAllData();
        Assert.Equal(Localization.Get("ResetConfirm"), MessageBox.text);
        MessageBox.BtnCancel();
        Assert.True(PlayerPrefs.HasKey("Language"));
        s.BtnResetAllData();
        MessageBox.BtnOk();
        Assert.Empty(Notification.pending);
        Assert.False(PlayerPrefs.HasKey("Language"));
        Engine.Step(0.4f);
        Assert.False(MessageBox.visible);
        Engine.Step(0.2f);
        Assert.Equal(Localization.Get("ResetMessage"), MessageBox.text);
        Assert.False(Application.quitRequested);
        MessageBox.BtnOk();
        Assert.True(Application.quitRequested);
    }
}
