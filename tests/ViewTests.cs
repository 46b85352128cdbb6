/*
 * Tests the WeaponView camera controls in the Menu level by faking input through Input setters and
 * stepping frames. Results are read from WeaponCamera's fieldOfView and from the PivotX and PivotY
 * transforms. The Drag, Pinch and Mouse helpers begin at one screen point and optionally call
 * StartTouching first, to mark the gesture as begun on the view area. Each then holds the moved
 * input for 30 frames, so the easing settles, and releases it. xUnit builds a new instance for
 * each test, so Menu is loaded fresh each time. Dispose undoes the static input, control and
 * screen-height changes.
 */
using System;
using UnityEngine;
using Xunit;

// The Menu level's WeaponView; each test restores the control mode and input.
public class ViewTests : IDisposable
{
    /// <summary>
    /// Set when the field is initialised, before the constructor runs, so Dispose can put the
    /// control mode back.
    /// </summary>
    Controls before = MainManager.currentControl;
    Camera cam;
    Transform x;
    Transform y;

    public ViewTests()
    {
        Fresh.Load("Menu");
        cam = GameObject.Find("WeaponCamera").GetComponent<Camera>();
        x = GameObject.Find("PivotX").transform;
        y = GameObject.Find("PivotY").transform;
    }

    public void Dispose()
    {
        MainManager.currentControl = before;
        Input.ClearTouches();
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(2, false);
        Screen.height = 720;
    }

    /// <summary>
    /// Steps the engine n frames of Levels.frameTime each.
    /// </summary>
    internal static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Step(Levels.frameTime);
        }
    }

    /// <summary>
    /// One finger begins at (640, 360), jumps to (toX, toY), is held 30 frames, then lifts; onArea
    /// decides whether the gesture counts for the view.
    /// </summary>
    static void Drag(bool onArea, float toX, float toY)
    {
        if (onArea)
        {
            WeaponView.ins.StartTouching();
        }
        Input.SetTouch(0, TouchPhase.Began, 640, 360);
        Frames(1);
        Input.SetTouch(0, TouchPhase.Moved, toX, toY);
        Frames(30);
        Input.ClearTouches();
        Frames(1);
    }

    /// <summary>
    /// Two fingers begin 200 px apart at x 540 and 740, then both move to ax and bx at height toY.
    /// </summary>
    static void Pinch(bool onArea, float ax, float bx, float toY)
    {
        if (onArea)
        {
            WeaponView.ins.StartTouching();
        }
        Input.SetTouch(0, TouchPhase.Began, 540, 360);
        Input.SetTouch(1, TouchPhase.Began, 740, 360);
        Frames(1);
        Input.SetTouch(0, TouchPhase.Moved, ax, toY);
        Input.SetTouch(1, TouchPhase.Moved, bx, toY);
        Frames(30);
        Input.ClearTouches();
        Frames(1);
    }

    static void Mouse(int button, bool onArea, float toX, float toY)
    {
        if (onArea)
        {
            WeaponView.ins.StartTouching();
        }
        Input.SetMouse(640, 360);
        Input.SetMouseButton(button, true);
        Frames(1);
        Input.SetMouse(toX, toY);
        Frames(30);
        Input.SetMouseButton(button, false);
        Frames(1);
    }

    // A one-finger drag begun on the view area turns the pivots, pitch clamped; others move nothing.
    [Fact]
    public void TouchDragTurnsPivotsOnlyFromViewArea()
    {
        MainManager.currentControl = Controls.Touch;
        Drag(false, 512, 0);
        Assert.Equal(0f, x.localRotation.eulerAngles.x, 2);
        Assert.Equal(0f, y.localRotation.eulerAngles.y, 2);
        Drag(true, 512, 1080);
        // eulerAngles reports a pitch of -50 as 310, the clamped limit for this long upward drag;
        // yaw ends at 50.
        Assert.Equal(310f, x.localRotation.eulerAngles.x, 1);
        Assert.Equal(50f, y.localRotation.eulerAngles.y, 1);
        Drag(false, 768, 0);
        // The drag started off the area, so yaw is left at 50.
        Assert.Equal(50f, y.localRotation.eulerAngles.y, 1);
        // the next drag starts from the pitch as -50, not 310
        Drag(true, 768, 360);
        Assert.Equal(310f, x.localRotation.eulerAngles.x, 1);
        // Moving 128 px right from the centre brings yaw back to 0, so the pivot's forward axis
        // points along z again.
        Assert.Equal(1f, (y.localRotation * new Vector3(0f, 0f, 1f)).z, 4);
    }

    // A pinch begun on the view area zooms and pans, clamped to zoomRange and the bounds.
    [Fact]
    public void PinchZoomsAndPansWithinBounds()
    {
        MainManager.currentControl = Controls.Touch;
        Pinch(false, 0, 1280, 0);
        // Off-area pinches leave the default field of view of 45.
        Assert.Equal(45f, cam.fieldOfView, 2);
        Pinch(true, 390, 1250, 360);
        // The finger gap grows from 200 to 860 px, an increase of 660, and zoom divides 45 by 1
        // plus that increase over the 720 px screen height, about 23.5.
        Assert.Equal(45f / (1f + 660f / 720f), cam.fieldOfView, 1);
        Assert.InRange(y.localPosition.x, 0.21f, 0.23f);
        Pinch(true, 1000, 4000, 1500);
        // A huge spread hits the lower zoom limit of 15, and the pan clamps at 1 on x and 0.5 on
        // y.
        Assert.Equal(15f, cam.fieldOfView, 1);
        Assert.Equal(1f, y.localPosition.x, 3);
        Assert.Equal(0.5f, y.localPosition.y, 3);
    }

    // Mouse drag (from the view area only), wheel and middle-button pan; ResetView scales the rect and restores the view.
    [Fact]
    public void MouseTurnsZoomsPansAndResetRestores()
    {
        MainManager.currentControl = Controls.Mouse;
        Mouse(0, true, 768, -360);
        Mouse(0, false, 512, 1080);
        // The second drag begins off the area and changes nothing, so pitch 50 and yaw 310 (-50)
        // come from the first drag.
        Assert.Equal(50f, x.localRotation.eulerAngles.x, 1);
        Assert.Equal(310f, y.localRotation.eulerAngles.y, 1);
        for (int i = 0; i < 30; i++)
        {
            // 25 frames of scroll up and then 5 down, settling over 30 more frames at a field of
            // view of 18.
            Input.SetScroll(i < 25 ? 1f : -1f);
            Frames(1);
        }
        Frames(30);
        Assert.Equal(18f, cam.fieldOfView, 1);
        Mouse(2, true, -5000, -5000);
        Mouse(2, false, 5000, 5000);
        // The middle-button pan from the area clamps at -1 and -0.5; the off-area pan leaves it
        // there.
        Assert.Equal(-1f, y.localPosition.x, 3);
        Assert.Equal(-0.5f, y.localPosition.y, 3);
        Screen.height = 1080;
        WeaponView.ins.ResetView();
        Rect r = cam.pixelRect;
        // With Screen.height at 1080, ResetView sets the camera's pixel rect to x 0, y 60, 1200
        // wide, 810 high.
        Assert.Equal(new float[] { 0f, 60f, 1200f, 810f }, new float[] { r.x, r.y, r.width, r.height });
        // Straight after the reset the field of view is 22.5, and over 30 frames it eases back to
        // 45.
        Assert.Equal(22.5f, cam.fieldOfView, 2);
        Frames(30);
        Assert.Equal(45f, cam.fieldOfView, 2);
        Assert.Equal(0f, y.localPosition.x, 3);
        Assert.Equal(0f, x.localRotation.eulerAngles.x, 1);
        // After the reset PivotY is not at identity: it maps local forward onto +y and local right
        // onto -z.
        Assert.Equal(1f, (y.localRotation * new Vector3(0f, 0f, 1f)).y, 3);
        Assert.Equal(-1f, (y.localRotation * new Vector3(1f, 0f, 0f)).z, 3);
    }
}
