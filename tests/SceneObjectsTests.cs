/*
 * Covers per-frame scene behaviours: the muzzle flash driving a global shader value, the menu
 * globe's turn and marker fading, the globe's edit-mode snapping and gizmos, and a widget copying
 * its size onto a sprite. Each case loads a level through Fresh.Load and steps frames with
 * ViewTests.Frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneObjectsTests
{
    // The flash's x scale drives _VertexLight (0 below 0.05, 0 on disable); no CharacterHands, no flash.
    [Fact]
    public void MuzzleFlashDrivesVertexLight()
    {
        Fresh.Load("Game");
        GameObject weapon = GameObject.Find("mk23");
        Transform flash = GameObject.Find("mk23_ates").transform;
        flash.localScale = new Vector3(0.8f, 1f, 1f);
        ViewTests.Frames(1);
        // The x scale 0.8 passes straight through, 0.04 is below the 0.05 cut-off and gives 0, and
        // disabling the weapon zeroes the value at once, with no frame stepped.
        Assert.Equal(0.8f, Shader.GetGlobalFloat("_VertexLight"));
        flash.localScale = new Vector3(0.04f, 1f, 1f);
        ViewTests.Frames(1);
        Assert.Equal(0f, Shader.GetGlobalFloat("_VertexLight"));
        flash.localScale = new Vector3(0.5f, 1f, 1f);
        ViewTests.Frames(1);
        weapon.SetActive(false);
        Assert.Equal(0f, Shader.GetGlobalFloat("_VertexLight"));
        // Renaming CharacterHands means it is not found when the weapon is enabled again. The
        // flash is then switched off and the light stays 0.
        GameObject.Find("CharacterHands").name = "Hands";
        weapon.SetActive(true);
        ViewTests.Frames(1);
        Assert.False(flash.gameObject.activeSelf);
        Assert.Equal(0f, Shader.GetGlobalFloat("_VertexLight"));
    }

    // The globe turns 40 deg/s; a marker fades in past 110 deg of yaw and out past 230.
    [Fact]
    public void GlobeTurnsAndFadesMarkers()
    {
        Fresh.Load("Menu");
        World world = Object.FindObjectOfType<World>();
        world.gameObject.SetActive(false);
        ViewTests.Frames(1);
        // The rotation is reset while the globe is inactive. 15 frames then reach 20 degrees at 40
        // degrees per second, which fits 1/30 s frames.
        world.transform.localRotation = Quaternion.identity;
        world.gameObject.SetActive(true);
        ViewTests.Frames(15);
        Assert.Equal(20f, world.transform.eulerAngles.y, 2);
        Image[] icons = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            icons[i] = GameObject.Find("Marker" + i + "Icon").GetComponent<Image>();
        }
        Assert.Equal(new float[] { 0f, 1f, 0f }, new float[] { icons[0].color.a, icons[1].color.a, icons[2].color.a });
        // 93 frames in all reach 124 degrees. By then marker 0 has faded in at scale 0.7 and
        // marker 1 has faded out at scale 0.3.
        ViewTests.Frames(78);
        Assert.Equal(124f, world.transform.eulerAngles.y, 1);
        Assert.Equal(new float[] { 1f, 0f, 0f }, new float[] { icons[0].color.a, icons[1].color.a, icons[2].color.a });
        Assert.Equal(0.7f, icons[0].transform.localScale.x, 4);
        Assert.Equal(0.3f, icons[1].transform.localScale.x, 4);
    }

    // In edit mode markers snap onto the sphere facing out with yaw only, and gizmos mark them.
    [Fact]
    public void EditModeSnapsMarkersAndDrawsGizmos()
    {
        Fresh.Load("Menu");
        Transform globe = GameObject.Find("World").transform;
        Transform marker = GameObject.Find("Marker0").transform;
        // With isPlaying false the globe does not turn. The marker at (0.6, 0.5, 0.8) has length
        // √1.25 ≈ 1.118 and is rescaled to length 0.5, giving 0.6 / 1.118 × 0.5 ≈ 0.2683 and so
        // on. Its yaw is atan2(0.6, 0.8) ≈ 36.87 degrees, with pitch and roll cleared.
        Application.isPlaying = false;
        try
        {
            globe.localRotation = Quaternion.identity;
            marker.localPosition = new Vector3(0.6f, 0.5f, 0.8f);
            marker.localRotation = Quaternion.Euler(new Vector3(30f, 0f, 20f));
            ViewTests.Frames(1);
            Assert.Equal(0f, globe.eulerAngles.y, 3);
            Vector3 p = marker.localPosition;
            Assert.Equal(new float[] { 0.2683f, 0.2236f, 0.3578f }, new float[] { (float)System.Math.Round(p.x, 4), (float)System.Math.Round(p.y, 4), (float)System.Math.Round(p.z, 4) });
            Vector3 e = marker.eulerAngles;
            Assert.Equal(new float[] { 0f, 36.87f, 0f }, new float[] { e.x, (float)System.Math.Round(e.y, 2), e.z });
            Assert.Equal(3, Gizmos.drawn.Count);
            Assert.Equal(marker.position.x, Gizmos.drawn[0].x);
        }
        finally
        {
            Application.isPlaying = true;
        }
    }

    // The widget's size is read at Start, then the float fields are pushed each frame, truncated.
    [Fact]
    public void AnimationWidgetPushesTruncatedSize()
    {
        Fresh.Load("Menu");
        AnimationWidget anim = Object.FindObjectOfType<AnimationWidget>();
        UISprite sprite = anim.GetComponent<UISprite>();
        // Start reads 300 × 100 from the sprite. After one frame, 150.9 and 40.7 arrive as 150 and
        // 40, truncated and not rounded.
        Assert.Equal(300f, anim.width);
        Assert.Equal(100f, anim.height);
        anim.width = 150.9f;
        anim.height = 40.7f;
        ViewTests.Frames(1);
        Assert.Equal(150, sprite.width);
        Assert.Equal(40, sprite.height);
    }
}
