/*
 * Talks to the workshop service: publishes a saved level for the editor, lists the published levels
 * for the menu, and subscribes, unsubscribes and downloads them for the menu's workshop buttons. Each
 * request is answered on the next frame; a failed one calls the caller's error answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Workshop;

public class workshop_manager : MonoBehaviour
{
    // The service's id of each listed item, by its info URL.
    Dictionary<string, ulong> ids = new Dictionary<string, ulong>();

    IEnumerator Answer(Action request, Action ok, Action error)
    {
        yield return null;
        bool done = true;
        try
        {
            request();
        }
        catch (Exception e)
        {
            print("Workshop: " + e.Message);
            done = false;
        }
        if (done)
            ok();
        else
            error();
    }

    /// <summary>
    /// Publishes the level in folder, as a new item or as an update of the item this user sent it as
    /// before, then calls the editor's SendToWorkshopOk or SendToWorkshopError.
    /// </summary>
    public void SendLevel(constructor c, string folder, string title, string description, bool as_new)
    {
        StartCoroutine(Answer(() =>
        {
            Item sent = Store.List().Find(i => i.owner == Store.User && i.file_name == Path.GetFileName(folder));
            Store.Publish(as_new || sent == null ? 0 : sent.id, folder, title, description);
        }, c.SendToWorkshopOk, c.SendToWorkshopError));
    }

    public void GetItems(main_menu m)
    {
        List<WorkshopItem> items = new List<WorkshopItem>();
        StartCoroutine(Answer(() =>
        {
            foreach (Item i in Store.List())
            {
                WorkshopItem w = new WorkshopItem();
                w.title = i.title;
                w.file_name = i.file_name;
                w.folder = Store.Downloaded(i.id);
                w.subscribled = i.subscribers.Contains(Store.User);
                w.img_url = Store.PreviewUrl(i);
                w.info_url = Store.InfoUrl(i);
                ids[w.info_url] = i.id;
                items.Add(w);
            }
        }, () => m.GetWorkshopItems(items), m.WorkshopError));
    }

    public void SubUnsub(load_from_workshop l, int s)
    {
        main_menu m = FindObjectOfType<main_menu>();
        m.WorkshopShade(true);
        StartCoroutine(Answer(() => Store.Subscribe(ids[l.info_url], s > 0),
            () => { m.WorkshopShade(false); l.OnSubUnsib(s); },
            () => { m.WorkshopShade(false); m.WorkshopError(); }));
    }

    public void Download(load_from_workshop l)
    {
        main_menu m = FindObjectOfType<main_menu>();
        WorkshopItem w = new WorkshopItem();
        m.WorkshopShade(true);
        StartCoroutine(Answer(() =>
        {
            ulong id = ids[l.info_url];
            w.folder = Store.Download(id);
            w.file_name = Store.List().Find(i => i.id == id).file_name;
        }, () => { m.WorkshopShade(false); l.ItemDowloaded(w); },
            () => { m.WorkshopShade(false); m.WorkshopError(); }));
    }
}
