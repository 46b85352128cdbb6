/*
 * Builds the Menu and Game object trees in code and fills the fields their scripts read, so the
 * levels exist without scene files. Register gives BuildMenu and BuildGame to the engine under
 * their level names. Each builder first calls BuildKept, then makes its own objects, then calls
 * BuildSettings. BuildKept adds its objects only while the matching static ins is null.
 * RunUntilIdle steps the engine at a fixed frame time after a load or a tap. Make, Label, Sprite,
 * Toggle and Slider each create one named GameObject under an optional parent and add one
 * configured component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How the "Menu" and "Game" levels are built: their objects and the inspector values that the
/// scripts read, as Unity's scene files would hold them.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Fixed step given to every Engine.Step call, so 30 steps make one simulated second.
    /// </summary>
    public const float frameTime = 1f / 30f;

    public static void Register()
    {
        Engine.RegisterLevel("Menu", BuildMenu);
        Engine.RegisterLevel("Game", BuildGame);
    }

    /// <summary>
    /// Runs frames at 30 a second until nothing is pending, and for one second at least.
    /// </summary>
    public static void RunUntilIdle()
    {
        int frames = 0;
        // Runs at least 30 frames, one simulated second, even when nothing is pending, then keeps
        // stepping while Engine.busy is true, but stops at 600 frames (20 seconds) so a busy flag
        // that stays set still ends the loop.
        do
        {
            Engine.Step(frameTime);
            frames++;
        }
        while (frames < 30 || (Engine.busy && frames < 600));
    }

    private static void BuildMenu()
    {
        // Kept objects come first, so the sound, transition and range objects are there before
        // this level's own objects are set up.
        BuildKept();

        // MenuManager switches these two plain objects on or off from the saved quality in its
        // GraphicQualityChanged.
        MenuManager menu = Make("MenuManager", null).AddComponent<MenuManager>();
        menu.lensFlares = Make("LensFlares", null);
        menu.particles = Make("Particles", null);

        BuildSettings();

        WeaponView view = Make("WeaponView", null).AddComponent<WeaponView>();
        view.cam = Make("WeaponCamera", null).AddComponent<Camera>();
        // Puts the weapon camera 3 units back on z from the origin, where the pivots stay.
        view.cam.transform.localPosition = new Vector3(0f, 0f, -3f);
        view.viewPivotY = Make("PivotY", null).transform;
        // PivotX is a child of PivotY, so turning PivotY also turns PivotX and everything under
        // it.
        view.viewPivotX = Make("PivotX", view.viewPivotY).transform;
        view.viewArea = Make("ViewArea", view.transform).AddComponent<UIWidget>();
        view.viewArea.width = 800;
        view.viewArea.height = 500;
        view.zoomRange = new Vector2(1f, 3f);

        World world = Make("World", null).AddComponent<World>();
        world.points = new World.WorldPointData[3];
        for (int i = 0; i < world.points.Length; i++)
        {
            // Spreads the three markers evenly: marker i turns i*120 degrees about y (0, 120, 240)
            // and then moves 0.5 along its own forward axis, e.g. marker 1 lands at about (0.433,
            // 0, -0.25).
            float yaw = i * 120f;
            world.points[i] = new World.WorldPointData();
            world.points[i].tranform = Make("Marker" + i, world.transform).transform;
            world.points[i].tranform.localRotation = Quaternion.Euler(new Vector3(0f, yaw, 0f));
            world.points[i].tranform.localPosition = world.points[i].tranform.localRotation * new Vector3(0f, 0f, 0.5f);
            // The icon is a separate root object with a RectTransform and is not parented under
            // its marker.
            world.points[i].image = new GameObject("Marker" + i + "Icon", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
        }

        GameObject logo = Make("Logo", null);
        UISprite sprite = logo.AddComponent<UISprite>();
        sprite.spriteName = "logo";
        sprite.width = 300;
        logo.AddComponent<AnimationWidget>();
    }

    private static void BuildGame()
    {
        BuildKept();

        // GameManager switches LensFlares and Particles from the saved quality, and switches
        // TouchControls and GameGui in SetControlButtons and GameStart.
        GameManager game = Make("GameManager", null).AddComponent<GameManager>();
        game.lensFlares = Make("LensFlares", null);
        game.particles = Make("Particles", null);
        game.touchControls = Make("TouchControls", null);
        // The fire button is a child of TouchControls, so hiding or mirroring TouchControls
        // carries the button along.
        Sprite("FireButton", game.touchControls.transform, "btn_fire");
        game.gameGui = Make("GameGui", null);
        // The score GUI starts inactive, and GameManager.GameStart switches it on.
        game.gameGui.SetActive(false);
        Label("Score", game.gameGui.transform, "0");

        Make("Character", null).AddComponent<CharacterManager>();

        GameObject hands = Make("CharacterHands", null);
        // Needs at least one entry in Weapons.weapons, because index 0 names the weapon object
        // under CharacterHands; its "_ates" child is scaled to zero on every axis.
        WeaponPrefs weapon = Make(Weapons.weapons[0].weaponKey, hands.transform).AddComponent<WeaponPrefs>();
        Make(Weapons.weapons[0].weaponKey + "_ates", weapon.transform).transform.localScale = new Vector3(0f, 0f, 0f);

        BuildSettings();
    }

    /// <summary>
    /// Objects that stay across levels: made once, when the first level is built.
    /// </summary>
    private static void BuildKept()
    {
        // Each block here runs only while the matching static ins reports no instance, so another
        // level build adds no second copy.
        if (SoundManager.ins == null)
        {
            SoundManager sound = Make("SoundManager", null).AddComponent<SoundManager>();
            sound.music = Make("Music", sound.transform).AddComponent<AudioSource>();
            // Four effect sources sit under the manager next to the one music source.
            sound.pool = new AudioSource[4];
            for (int i = 0; i < sound.pool.Length; i++)
            {
                sound.pool[i] = Make("Sfx" + i, sound.transform).AddComponent<AudioSource>();
            }
            // Makes one clip per AudioType member and names clip i after value i (UI_BUTTON,
            // UI_BACK); a new AudioType member needs this count raised, otherwise no clip carries
            // its name.
            sound.clips = new AudioClip[2];
            for (int i = 0; i < sound.clips.Length; i++)
            {
                sound.clips[i] = new AudioClip();
                sound.clips[i].name = ((AudioType)i).ToString();
            }
        }

        if (SceneTransition.ins == null)
        {
            SceneTransition transition = Make("SceneTransition", null).AddComponent<SceneTransition>();
            transition.blackScreen = Make("BlackScreen", transition.transform);
            transition.blackScreenPanel = transition.blackScreen.AddComponent<UIPanel>();
            // Alpha 0 starts the black screen transparent, and Program.Visible then reports
            // everything under it as hidden.
            transition.blackScreenPanel.alpha = 0f;
            GameObject bar = Make("LoadingBar", transition.blackScreen.transform);
            // The SliderTween and the UISlider it drives sit on the same LoadingBar object.
            transition.loadingSlider = bar.AddComponent<SliderTween>();
            transition.loadingSlider.slider = bar.AddComponent<UISlider>();
            transition.loadingGui = Make("LoadingGui", transition.blackScreen.transform);
            Label("Loading", transition.loadingGui.transform, "Loading...");
            transition.loadedGui = Make("LoadedGui", transition.blackScreen.transform);
            // The "Tap to continue" GUI starts inactive, while the "Loading..." GUI next to it
            // starts active.
            transition.loadedGui.SetActive(false);
            Label("Continue", transition.loadedGui.transform, "Tap to continue");
        }

        if (RangeManager.ins == null)
        {
            RangeManager range = Make("Ranges", null).AddComponent<RangeManager>();
            range.ranges = new List<RangeClass>();
            // Two ranges: 4 missions at mission difficulty 1 and challenge difficulty 2, then 6
            // missions at difficulties 3 and 4.
            range.ranges.Add(Range(4, 1, 2));
            range.ranges.Add(Range(6, 3, 4));
        }
    }

    /// <summary>
    /// A range of the given number of missions, each asking more power, and two challenges.
    /// </summary>
    private static RangeClass Range(int missionCount, int missionDifficulty, int challengeDifficulty)
    {
        RangeClass range = new RangeClass();
        range.missionDifficulty = missionDifficulty;
        range.challengeDifficulty = challengeDifficulty;
        range.missions = new List<MissionClass>();
        for (int i = 0; i < missionCount; i++)
        {
            MissionClass mission = new MissionClass();
            // The starting amounts grow with the mission index: power starts at 200, 250, 300, 350
            // for the first four, XP at 100, 120, 140, 160, and the cash value is i+1 (1 to 4).
            mission.requirePower = Value(ChangeTypes.LinearIncrease, 0, 200 + i * 50, 20f, 1000);
            mission.prizeXp = Value(ChangeTypes.CurveIncrease, 0, 100 + i * 20, 1.5f, 5000);
            mission.prizeCash = Value(ChangeTypes.None, i + 1, 0, 0f, 0);
            mission.prizeCoin = Value(ChangeTypes.DifficultyIncrease, 0, 250, 55f, 2000);
            range.missions.Add(mission);
        }
        range.challenges = new List<ChallengeClass>();
        // Every range gets exactly two challenges; only the score start differs between them, 1000
        // and then 1500.
        for (int i = 0; i < 2; i++)
        {
            ChallengeClass challenge = new ChallengeClass();
            challenge.eventScore = Value(ChangeTypes.LinearIncrease, 0, 1000 + i * 500, 240f, 10000);
            challenge.eventTime = Value(ChangeTypes.LinearDecrease, 0, 120, 12f, 30);
            challenge.prizeXp = Value(ChangeTypes.CurveIncrease, 0, 300, 1.2f, 5000);
            challenge.prizeCash = Value(ChangeTypes.None, 5, 0, 0f, 0);
            challenge.prizeCoin = Value(ChangeTypes.DifficultyDecrease, 0, 900, 80f, 400);
            range.challenges.Add(challenge);
        }
        return range;
    }

    private static ValueClass Value(ChangeTypes changeType, int value, int start, float changeFactor, int limit)
    {
        // Fills the five fields in parameter order; the None entries put their amount in value
        // with zero start, factor and limit, while every other entry sets value 0 and uses start,
        // changeFactor and limit.
        ValueClass v = new ValueClass();
        v.changeType = changeType;
        v.value = value;
        v.start = start;
        v.changeFactor = changeFactor;
        v.limit = limit;
        return v;
    }

    /// <summary>
    /// The settings popup, the same in both levels, each toggle and slider wired to its handler.
    /// </summary>
    private static void BuildSettings()
    {
        GameObject root = Make("Settings", null);
        SettingManager settings = root.AddComponent<SettingManager>();
        // The popup root carries its own Animator, which Program.PrintScreen lists with its state.
        root.AddComponent<Animator>();

        string[] tabs = new string[] { "TabGeneral", "TabControls", "TabGraphics" };
        settings.tabToggles = new UIToggle[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            // Each tab handler reads the toggle that fired from the static UIToggle.current; the
            // closure captures only settings, and all three tabs share group 3.
            settings.tabToggles[i] = Toggle(tabs[i], root.transform, 3, delegate (bool v) { settings.SettingTab(UIToggle.current.gameObject, v); });
        }
        // The first tab, General, starts on; Controls and Graphics are set inactive at the end,
        // while General stays active.
        settings.tabToggles[0].startsActive = true;

        settings.generalObj = Make("General", root.transform);
        Slider("MusicSlider", settings.generalObj.transform, settings.MusicVolumeOnChange);
        Slider("SoundSlider", settings.generalObj.transform, settings.SoundsVolumeOnChange);
        Toggle("VibrationToggle", settings.generalObj.transform, 0, settings.VibrationOnChange);
        Toggle("NotificationToggle", settings.generalObj.transform, 0, settings.NotificationsOnChange);
        settings.langLabel = Label("LanguageLabel", settings.generalObj.transform, string.Empty);
        settings.googlePlusTexture = new Texture2D(50, 50);
        settings.googlePlusPhoto = Make("GooglePhoto", settings.generalObj.transform).AddComponent<UITexture>();
        settings.googlePlusLabel = Label("GoogleLabel", settings.generalObj.transform, string.Empty);
        settings.googlePlusIcon = Sprite("GoogleIcon", settings.generalObj.transform, string.Empty);

        settings.langListBg = Make("LanguageListBg", root.transform);
        settings.langList = Make("LanguageList", root.transform);
        // The language item is built under the root with one empty child label and is then hidden;
        // its handler also reads the firing toggle from UIToggle.current, in group 1.
        settings.langItem = Toggle("LanguageItem", root.transform, 1, delegate (bool v) { settings.BtnLanguageItem(UIToggle.current.gameObject, v); }).gameObject;
        Label("Label", settings.langItem.transform, string.Empty);
        settings.langItem.SetActive(false);

        settings.controlsObj = Make("Controls", root.transform);
        settings.controlsList = Make("ControlsList", settings.controlsObj.transform);
        settings.controlsList.AddComponent<UIPanel>();
        // The item names follow the Controls enum order (Touch, Sensor, Mouse), so item i lines up
        // with Controls value i.
        string[] controls = new string[] { "Touch", "Sensor", "Mouse" };
        settings.controlsItems = new GameObject[controls.Length];
        for (int i = 0; i < controls.Length; i++)
        {
            settings.controlsItems[i] = Make(controls[i], settings.controlsList.transform);
            // Items sit 925 units apart on x (0, 925, 1850) inside a UIPanel; Program prints the
            // panel's clipOffset.x, which shows how far the list has scrolled.
            settings.controlsItems[i].transform.localPosition = new Vector3(i * 925f, 0f, 0f);
            settings.controlsItems[i].AddComponent<UICenterOnClick>();
        }
        // Only the Touch and Sensor items get a sprite; the Mouse item has none.
        settings.touchControlSprite = Sprite("TouchControlSprite", settings.controlsItems[0].transform, "controls_touch");
        settings.sensorControlSprite = Sprite("SensorControlSprite", settings.controlsItems[1].transform, "controls_sensor");
        settings.handToggle = Toggle("HandToggle", settings.controlsObj.transform, 0, settings.SetHands);
        settings.viewSlider = Slider("ViewSlider", settings.controlsObj.transform, settings.ViewSensivityOnChange);
        settings.sensorInfo = Make("SensorInfo", settings.controlsObj.transform);
        Label("SensorText", settings.sensorInfo.transform, "Tilt the device to aim");
        settings.controlsObj.SetActive(false);

        settings.graphicsObj = Make("Graphics", root.transform);
        // GrpLevel0 to GrpLevel3 share group 2 and all call GraphicOnChange.
        for (int i = 0; i < 4; i++)
        {
            Toggle("GrpLevel" + i, settings.graphicsObj.transform, 2, settings.GraphicOnChange);
        }
        Label("Value", Make("Texture", settings.graphicsObj.transform).transform, string.Empty);
        Label("Value", Make("AntiAliasing", settings.graphicsObj.transform).transform, string.Empty);
        // These two toggles get a null handler.
        Toggle("LensFlare", settings.graphicsObj.transform, 0, null);
        Toggle("Particles", settings.graphicsObj.transform, 0, null);
        settings.graphicsObj.SetActive(false);
    }

    private static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // With a null parent the object stays a root of the scene.
        go.transform.parent = parent;
        return go;
    }

    private static UILabel Label(string name, Transform parent, string text)
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    private static UISprite Sprite(string name, Transform parent, string spriteName)
    {
        UISprite sprite = Make(name, parent).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    private static UIToggle Toggle(string name, Transform parent, int group, Action<bool> handler)
    {
        UIToggle toggle = Make(name, parent).AddComponent<UIToggle>();
        toggle.group = group;
        // The handler may be null, as for the LensFlare and Particles toggles.
        toggle.onChange = handler;
        return toggle;
    }

    private static UISlider Slider(string name, Transform parent, Action<float> handler)
    {
        UISlider slider = Make(name, parent).AddComponent<UISlider>();
        slider.onChange = handler;
        return slider;
    }
}
