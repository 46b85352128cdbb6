/*
 * Two tests start SceneTransition from a fresh Menu level and step the engine frame by frame. They
 * check its state flag, the black screen's alpha, the loading bar and which level is loaded. The
 * first test follows the load into Game and stops where it waits for TabContinue. The second goes
 * back to Menu and checks that the kept managers are single instances that keep their data.
 */
using UnityEngine;
using Xunit;

public class TransitionTests
{
    // The screen fades in, Game loads as the bar rises to 1 and waits for Continue; TabContinue starts the round.
    [Fact]
    public void GoToGameFadesLoadsAndWaitsForContinue()
    {
        Fresh.Load("Menu");
        SceneTransition t = SceneTransition.ins;
        UISlider bar = t.loadingSlider.slider;
        // A fast tween shows each step of the load's progress.
        t.loadingSlider.speed = 30f;
        t.GoToGame();
        // The transition flag turns on and the bar is reset to zero within the same call, before
        // any frame runs.
        Assert.True(t.state);
        Assert.Equal(0f, bar.value);
        float alpha = 0f;
        float fill = 0f;
        int fading = 0;
        int filling = 0;
        for (int i = 0; i < 40; i++)
        {
            Engine.Step(Levels.frameTime);
            // Neither the fade alpha nor the bar value may fall between frames.
            Assert.True(t.blackScreenPanel.alpha >= alpha && bar.value >= fill);
            alpha = t.blackScreenPanel.alpha;
            fill = bar.value;
            // Frames caught mid-fade and mid-fill are counted, so a jump straight from 0 to 1
            // would fail the check after the loop.
            fading += alpha > 0f && alpha < 1f ? 1 : 0;
            filling += fill > 0f && fill < 1f ? 1 : 0;
            // Until Game is loaded the bar stays below 1, and it may only leave 0 once the screen
            // is fully black.
            Assert.True(Application.loadedLevelName == "Game" || (fill < 1f && (fill == 0f || alpha == 1f)));
        }
        Assert.True(fading > 2 && filling > 1);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(1f, bar.value);
        Assert.False(t.loadingGui.activeSelf);
        Assert.True(t.loadedGui.activeSelf);
        Assert.True(t.state);
        // The game GUI stays hidden until TabContinue is called, even though the load is complete.
        Assert.False(GameManager.ins.gameGui.activeSelf);
        t.TabContinue();
        Assert.False(t.state);
        Assert.False(t.blackScreen.activeSelf);
        Assert.True(GameManager.ins.gameGui.activeSelf);
    }

    // GoToMenu ends the state as soon as Menu is loaded, and the kept objects are not made again.
    [Fact]
    public void GoToMenuEndsAtOnceAndKeepsObjects()
    {
        Fresh.Load("Menu");
        SceneTransition t = SceneTransition.ins;
        SoundManager sound = SoundManager.ins;
        RangeManager ranges = RangeManager.ins;
        t.GoToGame();
        // RunUntilIdle finishes the whole load, so TabContinue is called on a loaded Game level.
        Levels.RunUntilIdle();
        t.TabContinue();
        // Advancing range 0 here gives the lastMission value of 1 that must survive the return to
        // Menu.
        ranges.NextMission(0);
        t.GoToMenu();
        Assert.True(t.state);
        Assert.Equal(0f, t.loadingSlider.slider.value);
        Levels.RunUntilIdle();
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.False(t.state);
        Assert.Same(t, SceneTransition.ins);
        // FindObjectsOfTypeAll also counts inactive objects, so one of each shows that reloading
        // Menu made no duplicates.
        Assert.Single(Resources.FindObjectsOfTypeAll(typeof(SceneTransition)));
        Assert.Single(Resources.FindObjectsOfTypeAll(typeof(SoundManager)));
        Assert.Single(Resources.FindObjectsOfTypeAll(typeof(RangeManager)));
        Assert.Equal(1, ranges.ranges[0].lastMission);
    }
}
