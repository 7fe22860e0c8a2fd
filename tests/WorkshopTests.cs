/*
 * Publishes, lists, subscribes, downloads and plays levels through a workshop kept in a folder
 * named by the WORKSHOP_PATH environment variable. Store reads that folder directly, so each
 * step's result can be checked on the store as well as in the UI. The second test also points the
 * variable at a plain file to make both sending and listing fail.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Workshop;
using Xunit;

public class WorkshopTests : EditorTest
{
    const string Window = "gui/editor/send_to_workshop/window";
    const string List = "gui/levels/panel/scroll/buttons";
    readonly string store;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own store under data.
    /// </summary>
    public WorkshopTests()
    {
        store = Path.Combine(data, "store");
        Environment.SetEnvironmentVariable("WORKSHOP_PATH", store);
    }

    public override void Dispose()
    {
        // Cleared before the base teardown so that later tests don't see this store.
        Environment.SetEnvironmentVariable("WORKSHOP_PATH", null);
        base.Dispose();
    }

    void SaveAndSend(string title, bool asNew)
    {
        // Saves the level as "mine" and opens the workshop window; the second Run fills the window
        // and sets the send-as-new toggle before sending.
        Run($"send gui OpenSaveGUI\nsend gui NameInput mine\nsend gui OkSave\nsend gui SaveLevel\nsend gui SendLevelToWorkshop");
        Run($"send gui SetTitle {title}\nsend gui SetDescription About it\nset {Window}/send_as_new {asNew}\nsend gui SendToWorkshop");
    }

    [Fact]
    public void PublishedLevelIsListedSubscribedDownloadedAndPlayed()
    {
        OpenEditor();
        Run("send gui SendLevelToWorkshop");
        // An unsaved level can't be sent.
        Assert.True(Shown("gui/editor/send_error_need_save"));
        Run("send gui CanselSendToWorkshop");
        PlaceInEmptySpace();
        SaveAndSend("First", false);
        Assert.True(Shown("gui/editor/send_to_workshop_shade"));
        Run("wait 0.1");
        // The send is pending behind a shade until the next frames; success then unlocks the
        // achievement whose icon is index 4.
        Assert.True(Shown("gui/editor/level_sended_to_workshop") && !Shown("gui/editor/send_to_workshop_shade"));
        Assert.Equal(Get<steam_atchvments>("achievements").icos_images[4], Get<Image>("achievements/panel/Image/ico").sprite);
        Item item = Assert.Single(Store.List());
        Assert.True(item.title == "First" && item.description == "About it" && item.owner == Store.User);

        Run("send gui LoadMainMenu\nwait 3.5\nsend gui OpenLevelsGUI\nsend gui OpenWorkshopLevels\nwait 0.1");
        Assert.Equal("First", Get<Text>(List + "/#0/name").text);
        Assert.NotNull(Get<Image>(List + "/#0/ico").sprite);
        // The level is not downloaded yet, so its button stays disabled.
        Assert.False(Shown(List + "/#0/wait") || Get<Button>(List + "/#0").interactable);
        // An argument of 1 subscribes and -1 unsubscribes; the store's subscriber list records the
        // change.
        Run($"send {List}/#0 SubUnsub 1");
        Assert.True(Shown("gui/levels/downlod_from_workshop_shade"));
        Run("wait 0.1");
        Assert.True(Shown(List + "/#0/unsubscrible") && !Shown(List + "/#0/subscrible") && !Shown("gui/levels/downlod_from_workshop_shade"));
        Assert.Equal(new[] { Store.User }, Store.List()[0].subscribers);
        // Reopening the list reads the subscription back from the store.
        Run("send gui OpenWorkshopLevels\nwait 0.1");
        Assert.True(Shown(List + "/#0/unsubscrible") && !Shown(List + "/#0/subscrible"));
        Run($"send {List}/#0 SubUnsub -1\nwait 0.1");
        Assert.True(Shown(List + "/#0/subscrible") && Store.List()[0].subscribers.Count == 0);
        Run($"send {List}/#0 OpenInfoURL");
        Assert.Equal(Store.InfoUrl(item), Application.openedUrl);

        Run($"send {List}/#0 Download\nwait 0.1");
        Assert.True(Get<Button>(List + "/#0").interactable && !Shown(List + "/#0/download"));
        Run($"send {List}/#0 LoadLevel\nwait 0.1");
        Assert.Equal("story_level", SceneManager.GetActiveScene().name);
        // The downloaded copy is loaded from the store's download folder of that item.
        Assert.Equal(Store.Downloaded(item.id) + "/mine.lev", PlayerPrefs.GetString("LevelForLoad"));
        // The level holds one object directly under root.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<obj_info>(), i => i.transform.parent == At("root").transform);
    }

    [Fact]
    public void SendingAgainUpdatesTheItemUnlessSentAsNewAndABrokenStoreShowsTheErrors()
    {
        OpenEditor();
        PlaceInEmptySpace();
        SaveAndSend("First", false);
        Run("wait 0.1\nsend gui CanselSendToWorkshop");
        SaveAndSend("Second", false);
        Run("wait 0.1\nsend gui CanselSendToWorkshop");
        // Sending without send-as-new updates the existing item, so the title changes and the
        // count stays one.
        Assert.Equal("Second", Assert.Single(Store.List()).title);
        SaveAndSend("Third", true);
        Run("wait 0.1\nsend gui CanselSendToWorkshop");
        Assert.Equal(new[] { "Second", "Third" }, Store.List().Select(i => i.title));

        // A plain file at the store path makes the store unusable, so the editor shows the send
        // error and the menu shows a download error with an empty list.
        File.WriteAllText(Path.Combine(data, "broken"), "");
        Environment.SetEnvironmentVariable("WORKSHOP_PATH", Path.Combine(data, "broken"));
        SaveAndSend("Fourth", false);
        Run("wait 0.1");
        Assert.True(Shown("gui/editor/send_error_to_workshop") && !Shown("gui/editor/level_sended_to_workshop"));
        Run("send gui LoadMainMenu\nwait 3.5\nsend gui OpenLevelsGUI\nsend gui OpenWorkshopLevels\nwait 0.1");
        Assert.True(Shown("gui/levels/download_error"));
        Assert.Equal(0, At(List).transform.childCount);
    }
}
