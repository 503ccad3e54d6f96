/*
 * Checks the scenes' animated effects by reading the transforms, renderer colours and material
 * properties of objects found by name, before and after stepped frames. WideScreen switches
 * between 18:9 and 16:9 at 720 pixels high. The tests put 16:9 back in a finally right after the
 * scene is built.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The scenes' effects as the builders place them, read over frames: the menu's, the race HUD's, a location's own.
public class EffectsTests : GameTest
{
    // An 18:9 phone: wider than the 16:9 and 4:3 layouts the UI scalers were drawn for.
    static void WideScreen(bool wide)
    {
        // 1440 by 720 is 2:1; 1280 by 720 is 16:9.
        Screen.width = wide ? 1440 : 1280;
        Screen.height = 720;
    }

    static Transform Find(string name)
    {
        // Walks down from each root with inactive children included, so hidden objects such as a
        // banner between blinks are found; First throws when no object has the name.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .SelectMany(root => root.GetComponentsInChildren<Transform>(true)).First(t => t.name == name);
    }

    static float Alpha(string name) { return Find(name).GetComponent<Renderer>().material.color.a; }

    [Fact]
    public void MenuCloudsDriftBackdropsFadeAndButtonsBlinkAndWobble()
    {
        MenuController mc;
        WideScreen(true);
        try { mc = OpenMenu(); }
        finally { WideScreen(false); }
        // The precision argument rounds both values to that many decimal places before comparing.
        Assert.Equal(80f, mc.buttonShop.transform.localPosition.x, 1);
        Assert.Equal(1.5f, Find("Background").localScale.x, 2);
        Assert.Equal("UI", mc.resetTime.GetComponent<MeshRenderer>().sortingLayerName);
        // Within 150 frames each, NewBikes shows while Day is opaque, then DailyRace shows once
        // Sunset is opaque and Day has faded, and the two banners never show together.
        StepUntil(() => Find("NewBikes").gameObject.activeSelf && Alpha("Day") > 0.99f, 150);
        Assert.False(Find("DailyRace").gameObject.activeSelf);
        StepUntil(() => Find("DailyRace").gameObject.activeSelf && Alpha("Sunset") > 0.99f && Alpha("Day") < 0.01f, 150);
        Assert.False(Find("NewBikes").gameObject.activeSelf);


        var cloud = Find("Cloud1");
        float x = cloud.localPosition.x;
        Step(10);
        // Ten frames move the cloud ten units.
        Assert.Equal(x + 10f, cloud.localPosition.x, 1);
        var first = Find("Cloud0").GetComponent<SpriteRenderer>();
        // Cloud0's sprite must turn off within 120 frames and back on within 60.
        StepUntil(() => !first.enabled, 120);
        StepUntil(() => first.enabled, 60);

        var glow = Find("Glow0").gameObject;
        bool lit = glow.activeSelf;
        StepUntil(() => glow.activeSelf != lit, 20);
        StepUntil(() => glow.activeSelf == lit, 20);
        // localEulerAngles wraps into 0–360, so a tilt of -2 degrees reads 358; the range from 1
        // to 359 accepts a wobble either way.
        StepUntil(() => mc.buttonShop.transform.localEulerAngles.z is float z && z > 1f && z < 359f, 50);

        var wheel = Find("Wheel");
        // The wheel is looked up before the garage opens and must turn within three frames after
        // it does.
        OpenGarage(mc);
        float angle = wheel.localEulerAngles.z;
        Step(3);
        Assert.NotEqual(angle, wheel.localEulerAngles.z);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void RaceHudLivesBeatEkgRunsAndTheScreenFadesIn()
    {
        WideScreen(true);
        try { StartRace(Global.PlayModeType.one_line, lives: 3); }
        finally { WideScreen(false); }
        Assert.Equal(0f, Alpha("FadeIn"));
        // 1.125 is 1440 / 1280, the wide width against the 16:9 one.
        Assert.Equal(1.125f, Find("FadeIn").localScale.x, 3);
        var lives = UI.heartBits.transform.parent;
        Assert.True(lives.gameObject.activeInHierarchy);
        StepUntil(() => lives.localScale != Vector3.one, 160);
        StepUntil(() => lives.localScale == Vector3.one, 60);
        var ekg = Find("Ekg").GetComponent<Renderer>().material;
        // Summing _Fill and _MinX lets a change in either one count as the trace moving.
        float fill = ekg.GetFloat("_Fill") + ekg.GetFloat("_MinX");
        Step(3);
        Assert.NotEqual(fill, ekg.GetFloat("_Fill") + ekg.GetFloat("_MinX"));
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void DesertHorizonKeepsAheadOfTheCameraItsBalloonDriftsAndItsBayLetsTheBikePastTheCurb()
    {
        StartRace(Global.PlayModeType.one_line, scene: Global.SceneType.desert);
        var cam = Game.carCamera.transform;
        Transform horizon = Find("Horizon"), landmark = Find("Landmark"), sun = Find("Sun"), balloon = Find("Balloon");
        Vector3 stays = landmark.position;
        float balloonX = balloon.position.x;
        RideTo(200f);
        Step(2);
        // After a 200 m ride, the horizon stays 175 to 183 units ahead of the camera, the sun
        // within 4 of it, and the landmark within 5 of where it started.
        Assert.InRange(horizon.position.x - cam.position.x, 175f, 183f);
        Assert.InRange(sun.position.x - cam.position.x, -4f, 4f);
        Assert.InRange(landmark.position.x - stays.x, -5f, 5f);
        Assert.NotEqual(balloonX, balloon.position.x);

        ClearTraffic();
        // x 300 at z -7.2 is inside the bay; five frames later the bike is in it and no crash has
        // been counted.
        Bike.transform.position = new Vector3(300f, Bike.transform.position.y, -7.2f);
        Step(5);
        Assert.True(BayController.s_InBay);
        Assert.Equal(0, Game.crashes);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }

    // With the kill switch's daily update off, the daily race rides the police bike and the camera's flares flash.
    [Fact]
    public void OldDailyRaceRidesThePoliceBikeWithItsLightsFlashing()
    {
        var server = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(SaveDir, "server")).FullName;
        // GameTest points the kill switch at this file, so the game reads dailyUpdate as off here
        // instead of using its shipped copy.
        System.IO.File.WriteAllText(System.IO.Path.Combine(server, "killswitch.json"), "{ \"dailyUpdate\": false, \"multiplayer\": true }");
        OpenMenu();
        Touch(UnityEngine.Object.FindObjectOfType<DailyQuest>());
        WaitForRace();
        Assert.Equal("Police(Clone)", Bike.name);
        var flares = Find("PoliceLightFlares").GetComponent<PoliceLightsFlaresAnim>();
        Assert.True(flares.gameObject.activeInHierarchy);
        var red = flares.policeRed.material.GetColor("_TintColor");
        Step(3);
        // The red flare's tint must change within three frames.
        Assert.NotEqual(red, flares.policeRed.material.GetColor("_TintColor"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void DailySummaryBlendSpansTheRewardStripAndItsBordersCutTheRewardsOff()
    {
        Boot();
        PlayerPrefs.SetInt("tutorialAutoTilt", 1);
        PlayerPrefs.SetInt("racesPlayed", 5);
        var race = StartDailyRace().dailyQuestRaceInfo;
        RideTo(race.finishDistance + 1f);
        StepUntil(() => UI.dailyQuestSummaryController.gameObject.activeSelf);
        Step(2);
        Transform blend = Find("RewardsBlend"), left = Find("Left"), right = Find("Right");
        // For example, with the borders at x 0 and 10, the blend sits at 5 and is 10 wide, and the
        // cutoff runs from 2 to 8.
        Assert.Equal((left.position.x + right.position.x) / 2f, blend.position.x, 2);
        Assert.Equal(right.position.x - left.position.x, blend.localScale.x, 2);
        var cutOff = left.GetComponent<SetDailyRewardCutOffBorders>().materials[0];
        Assert.Equal(left.position.x + 2f, cutOff.GetFloat("_CutoffXMin"), 2);
        Assert.Equal(right.position.x - 2f, cutOff.GetFloat("_CutoffXMax"), 2);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }
}
