/*
 * Each test builds a bare GameObject with one effect component and drives the frame loop.
 * Engine.Step runs one frame and Engine.Run runs the given seconds. The tests then check the
 * scale, colour and enabled state the effect leaves when its animation ends.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI effects the boards rest on, run by the frame loop as Unity would.</summary>
public class EffectsTests : EngineTest
{
    [Fact]
    public void ScaleAnimHidesToZeroAndSwitchesItselfOff()
    {
        var go = new GameObject("popup");
        go.transform.localScale = new Vector3(2, 2, 2);
        var anim = go.AddComponent<ScaleAnim>();
        // Makes Hide deactivate the whole object once the scale reaches zero.
        anim.disableObjectOnHide = true;
        // With nothing to animate, one frame is enough for the component to switch itself off.
        Engine.Step();
        Assert.False(anim.enabled);

        anim.Hide();
        Engine.Run(1f);
        Assert.Equal(Vector3.zero, anim.transform.localScale);
        Assert.False(anim.enabled);
        Assert.False(anim.gameObject.activeSelf);

        anim.Show();
        // Show grows back to the scale of 2 the object had when the component was added.
        Engine.Run(2f);
        Assert.Equal(new Vector3(2, 2, 2), anim.transform.localScale);
        Assert.True(anim.gameObject.activeSelf);
    }

    [Fact]
    public void GuiTextAnimFadesOutIgnoringTimeScale()
    {
        var text = Make<Text>();
        text.color = new Color(1, 1, 1, 1);
        var anim = text.gameObject.AddComponent<GuiTextAnim>();
        // With time scale at zero, scaled time stands still, so the fade can finish only on
        // unscaled time.
        Time.timeScale = 0f;
        anim.Hide();
        Engine.Run(0.2f);
        Assert.True(text.color.a > 0f && text.color.a < 1f);
        Engine.Run(2f);
        Assert.Equal(0f, text.color.a);
        Assert.False(text.enabled);
        Assert.False(anim.enabled);

        // A colour set before the object ever woke is kept, hidden.
        var asleep = Make<Text>();
        // The object is deactivated before the component is added, so it has never woken. SetColor
        // keeps red but with alpha 0.
        asleep.gameObject.SetActive(false);
        asleep.gameObject.AddComponent<GuiTextAnim>().SetColor(new Color(1, 0, 0));
        Assert.Equal(new Color(1, 0, 0, 0), asleep.color);
    }

    [Fact]
    public void LuckyBoxRaysGrowOnTheirFirstShowAndOnAShowDuringTheirHide()
    {
        var go = new GameObject("rays");
        go.SetActive(false);
        var rays = go.AddComponent<LuckyBoxRays>();
        // The two ray parents are private fields, so reflection sets them to Image children made
        // under the rays object.
        foreach (string field in new[] { "rayParentA", "rayParentB" })
            typeof(LuckyBoxRays).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rays, Make<Image>(field, go).transform);
        for (int i = 0; i < 2; i++)
        {
            rays.Show();
            Engine.Run(2f);
            Assert.True(go.activeSelf);
            Assert.Equal(Vector3.one * 3, go.transform.localScale);
            rays.Hide();
            // Only 0.1 s of the hide runs before the next Show, which covers a show arriving
            // during a hide.
            Engine.Run(0.1f);
        }
    }

    [Fact]
    public void DimmerAnimReachesThreeQuartersAlphaThenClears()
    {
        var dimmer = Make<DimmerAnim>();
        var rend = dimmer.gameObject.AddComponent<MeshRenderer>();
        Engine.Step();
        dimmer.Anim(true);
        Engine.Run(2f);
        // Showing the dimmer fades its material to 0.75 alpha, then the component switches itself
        // off.
        Assert.Equal(0.75f, rend.material.color.a);
        Assert.False(dimmer.enabled);

        dimmer.Anim(false);
        Engine.Run(2f);
        Assert.Equal(0f, rend.material.color.a);
        Assert.False(rend.enabled);
    }
}
