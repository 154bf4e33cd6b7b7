using UnityEngine;
using Xunit;

public class L01To16Tests : GameTest
{
    [Fact]
    public void L1_ClockThenLampWinsAndAMissShakes()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneGetUp0");
        var level = new GameObject("SceneGetUp0", typeof(Animator), typeof(AudioSource));
        GameObject clock = Thing("Clock", -3, 1), lamp = Thing("Lamp", 3, 1);
        GameObject arrowClock = new GameObject("ArrowClock"), arrowLamp = new GameObject("ArrowLamp");
        arrowClock.SetActive(false);
        var script = level.AddComponent<SceneGetUp0>();
        Host.Set(script, "_clock", clock); Host.Set(script, "_light", lamp); Host.Set(script, "_canvas", hud.gameObject);
        Host.Set(script, "_arrowClock", arrowClock); Host.Set(script, "_arrowLamp", arrowLamp);
        Host.Frame();
        Assert.True(arrowClock.activeSelf);

        Host.TapWorld(new Vector3(0, -3, 0));
        Assert.True(Game.isShaking);
        Assert.Equal("1", hud.textTap.text);
        Run(0.6f);
        Assert.False(Game.isShaking);

        Tap(clock);
        Assert.True(level.GetComponent<Animator>().GetBool("TurnOffClock"));
        Tap(lamp);
        Assert.True(level.GetComponent<Animator>().GetBool("TurnOnLight"));
        Assert.Equal("3", hud.textTap.text);
        Assert.Equal("0:9", hud.textRestTime.text);
    }
}
