using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : EngineTest
{
    const string Panel = "settings_manager/settings";
    settings_manager Settings => Get<settings_manager>("settings_manager");
    orbit_camera Cam => Object.FindObjectOfType<orbit_camera>();
    Rigidbody Body => At("ball").GetComponent<Rigidbody>();

    void PlayLevel1() => Run("send gui OpenLevelsGUI\nsend gui/levels/panel/scroll/buttons/#0 Click\nwait 3.1\nwait 5.2");

    [Fact]
    public void AppliedSettingsAreWrittenReadOnTheNextStartAndReachTheLevel()
    {
        Boot();
        Run("send gui OpenSettings\nsend settings_manager OpenVideoSettings");
        Assert.True(At(Panel + "/settings/video").activeInHierarchy && !At(Panel + "/settings/audio").activeSelf && !At("gui/main").activeSelf);
        Run("send settings_manager SetSoundsVolume 0.5\nsend settings_manager SetMusicVolume 0.3\nsend settings_manager SetRoboVolume 0.2");
        Run("send settings_manager SetFullScreen false\nsend settings_manager SetResolution 1");
        foreach (string e in new[] { "anti SetAntiA", "ao SetAO", "mb SetMB", "bloom SetBloom", "cg SetCG" })
            Run($"set {Panel}/settings/video/toggles/{e.Split(' ')[0]} true\nsend settings_manager {e.Split(' ')[1]} true");
        Run("send settings_manager SetCamSens 7\nsend settings_manager SetZoomSpeed 9\nsend settings_manager ApplySettings\nsend settings_manager CloseSettings");
        Assert.True(At("gui/main").activeSelf && !At(Panel).activeSelf);
        Assert.Contains("\"sounds_volume\":0.5", File.ReadAllText($"{data}/settings.sav"));

        Host.Reset();
        Boot();
        Assert.Equal(new[] { 0.5f, 0.3f, 0.2f }, new[] { "sounds", "music", "voice" }.Select(s => Get<Slider>(Panel + "/settings/audio/" + s).value));
        Assert.False(Get<Toggle>(Panel + "/settings/video/toggles/fullscreen").isOn);
        Assert.Equal(FullScreenMode.Windowed, UnityEngine.Screen.fullScreenMode);
        Assert.Equal(1, Get<Dropdown>(Panel + "/settings/video/toggles/res").value);
        PostProcessingProfile p = Settings.pp_profile;
        Assert.True(p.antialiasing.enabled && p.ambientOcclusion.enabled && p.motionBlur.enabled && p.bloom.enabled && p.colorGrading.enabled);
        PlayLevel1();
        Assert.True(Cam.speed_rot == 7 && Cam.zoom_speed == 9);
        Assert.Equal(0.3f, Get<AudioSource>("music").volume);
        Assert.Equal(0.2f, Get<AudioSource>("ball").volume);
        Assert.Equal(0.25f, Get<AudioSource>("finish").volume);
        Assert.Equal(0.5f, Get<AudioSource>("gui").volume);
    }

    [Fact]
    public void RebindingAKeyReachesTheBallAndEscapeKeepsTheOldKey()
    {
        Boot();
        Run("send gui OpenSettings\nsend settings_manager OpenControlsSettings\nsend settings_manager SetFWDPB");
        Assert.True(At(Panel + "/settings/input_shade").activeSelf);
        Run("key Q\nsend settings_manager SetFWDAB\nkey Escape");
        Assert.False(At(Panel + "/settings/input_shade").activeSelf);
        Assert.Equal("Q", Get<Text>(Panel + "/settings/controls/keyboard/fwd/pos/Text").text);
        Assert.Equal("UpArrow", Get<Text>(Panel + "/settings/controls/keyboard/fwd/alt/Text").text);
        Run("send settings_manager CloseSettings");
        PlayLevel1();
        Assert.Equal(KeyCode.Q, Get<ball_control>("ball").move_fwd);
#if !UNITY_ANDROID
        Run("hold Q\nwait 0.5\nrelease Q");
        Assert.True(Body.velocity.z < -1);
#endif
    }

    [Fact]
    public void GamepadChoicesFromPauseRollTheBallTurnAndZoomTheCamera()
    {
        Boot();
        PlayLevel1();
        Run("key Escape\nsend gui OpenSettings\nsend settings_manager SetBallMoveType 1\nsend settings_manager SetCamMoveType 2\nsend settings_manager SetZoomInButton 3");
        Run("send settings_manager CloseSettings");
        Assert.True(At("gui/pause").activeSelf);
        Run("key Escape\naxis Right Stick Y 1\nwait 0.5\naxis Right Stick Y 0");
        Assert.True(Body.velocity.z < -1);
        float y = Cam.angle.y, d = Cam.dist.z;
        Run("axis DPad X 1\naxis DPad X 0");
        Assert.Equal(y + Cam.speed_rot, Cam.angle.y);
        Run("send settings_manager SetZoomSpeed 1\nhold JoystickButton5\nwait 0.3\nrelease JoystickButton5");
        float slow = d - Cam.dist.z;
        d = Cam.dist.z;
        Run("send settings_manager SetZoomSpeed 10\nhold JoystickButton5\nwait 0.3\nrelease JoystickButton5");
        Assert.Equal(10 * slow, d - Cam.dist.z, 3);
    }

    [Fact]
    public void UnreadableFileGivesDefaultsAndResolutionsAreThoseOver767High()
    {
        Directory.CreateDirectory(data);
        File.WriteAllText($"{data}/settings.sav", "not json {");
        Boot();
        Assert.Equal(1, Get<Slider>(Panel + "/settings/audio/sounds").value);
        Assert.Equal(4, Get<Slider>(Panel + "/settings/controls/joystick/sens").value);
        Dropdown res = Get<Dropdown>(Panel + "/settings/video/toggles/res");
        Assert.Equal(new[] { "1024x768", "1280x800", "1366x768", "1920x1080" }, res.options.Select(o => o.text));
        Assert.Equal(3, res.value);
    }
}
