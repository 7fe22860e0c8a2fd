/*
 * Checks the smaller runtime helpers through the booted game. These are the localizator, scene
 * music, the fps counter and its colours, the wheel material, the screenshot key, id regeneration,
 * and MaterialFactory's caching and disposal.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class ToolTests : EngineTest
{
    [Fact]
    public void LocalizatorPicksRussianFromTheSystemLanguageAndTextsFollow()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        // The culture is changed only around Boot and restored in finally, so later tests run in
        // the old culture.
        try { Boot(); }
        finally { CultureInfo.CurrentUICulture = culture; }
        Assert.Equal("rus", Get<localizator>("localizator").lang_tupe);
        Assert.Equal("Играть", Get<Text>("gui/main/panel/game/Text").text);
        Run("send gui OpenLevelsGUI");
        Assert.Equal("Сюжет", Get<Text>("gui/levels/panel_buttons/story/Text").text);
        Run("send gui LoadEditor\nwait 3.5");
        Assert.Equal("Блок", Get<Text>("gui/editor/main/all/static/buttons/#0/name").text);
        Run("mouse 300 200\nsend gui/editor/main/tools/undo ShowHelp\nwait 0.1");
        Assert.Equal("Отменить", Get<Text>("gui/editor/button_help_window/Text").text);
        RectTransform help = (RectTransform)At("gui/editor/button_help_window").transform;
        Assert.True(help.gameObject.activeSelf);
        // The help window sits at the mouse position offset by 110 right and 40 down.
        Assert.Equal(new Vector2(300 + 110, 200 - 40), help.anchoredPosition);
        Run("send gui/editor/main/tools/undo HideHelp");
        Assert.False(help.gameObject.activeSelf);
    }

    [Fact]
    public void LocalizatorWithoutAutoTakesLangTupe()
    {
        foreach (string tupe in new[] { "rus", "en" })
        {
            var g = new GameObject("loc");
            // The object stays inactive while the fields are set, so the component's activation
            // code sees them when SetActive(true) runs.
            g.SetActive(false);
            localizator l = g.AddComponent<localizator>();
            l.auto = false; l.lang_tupe = tupe; l.en = new[] { "en" }; l.rus = new[] { "ru" };
            g.SetActive(true);
            // With auto off, lang_tupe alone picks which array becomes lang.
            Assert.Equal(tupe == "rus" ? "ru" : "en", l.lang[0]);
        }
    }

    [Fact]
    public void MusicFollowsTheSceneAndANewLevelTrackFollowsOneThatEnds()
    {
        Boot();
        AudioSource music = Get<AudioSource>("music");
        Assert.True(music.isPlaying && music.clip.name == "menu");
        Run("send gui LoadEditor\nwait 3.5");
        Assert.Equal("editor", music.clip.name);
        Run("send gui LoadMainMenu\nwait 3.5\nsend gui OpenLevelsGUI\nsend gui/levels/panel/scroll/buttons/#0 Click\nwait 3.1");
        Assert.StartsWith("level", music.clip.name);
        // Waits long enough for a level track to end; music must still be playing a level track.
        Run("wait 90.1");
        Assert.True(music.isPlaying && music.clip.name.StartsWith("level"));
    }

    [Fact]
    public void ScreenshotFixIdsFpsCounterWheelAndMaterialFactory()
    {
        Boot();
        Text fps = Get<Text>("gui/fps");
        Assert.Equal("FPS: 60.00", fps.text);
        Assert.Equal(Color.green, fps.color);
        Material wheel = Get<MeshRenderer>("wheel").material;
        Run("hold UpArrow\nwait 0.1");
        // The material holds a single float, which climbs toward 0.25 while UpArrow is held and
        // stays at 0.25 once reached.
        float early = wheel.floats.Values.Single();
        Assert.True(early > 0 && early < 0.25f);
        Run("wait 5\nrelease UpArrow");
        Assert.Equal(0.25f, wheel.floats.Values.Single());

        string cwd = Directory.GetCurrentDirectory();
        // The screenshot is written to the current directory, so data is made current and the old
        // directory is restored in finally.
        Directory.SetCurrentDirectory(data);
        try { Run("send gui LoadEditor\nwait 3.5\nkey Q"); }
        finally { Directory.SetCurrentDirectory(cwd); }
        Assert.Single(Directory.GetFiles(data, "screen*.png"));

        Run("click 50 700\nclick 50 700");
        string[] ids = At("root").GetComponentsInChildren<obj_id>().Select(i => i.id).ToArray();
        Run("key Space");
        string[] now = At("root").GetComponentsInChildren<obj_id>().Select(i => i.id).ToArray();
        // After Space, every obj_id under root holds one of exactly two distinct ids, and none of
        // them existed before.
        Assert.True(now.Distinct().Count() == 2 && !now.Intersect(ids).Any());

        Host.AddShader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", bloom.name);
        // A second Get for the same shader returns the cached material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        Run("wait 0.1");
        // Unity's == reports a destroyed object as null, so after Dispose and a frame, the
        // material counts as destroyed.
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void FpsCounterColoursBelowTwentyRedUpToThirtyYellowAboveGreen()
    {
        Boot();
        Text fps = Get<Text>("gui/fps");
        foreach ((float rate, Color colour) in new[] { (10f, Color.red), (25f, Color.yellow), (40f, Color.green) })
        {
            // Frame rates of 10, 25 and 40 land in the red, yellow and green bands.
            Time.step = 1 / rate;
            Run("wait 1");
            Assert.Equal(colour, fps.color);
        }
        Time.step = 1 / 60f;
    }
}
