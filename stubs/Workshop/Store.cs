// Stand-in for the Steam Workshop, a server that can't be had here: a folder on this machine, named by
// WORKSHOP_PATH (default: workshop under the user's local data folder), that keeps each published item
// in items/ID (its level file and preview, and item.json with title, description, owner and who
// subscribed) and answers publish, list, subscribe, unsubscribe and download from what it holds.
// Downloads go to downloads/USER/ID. A failure (say, WORKSHOP_PATH naming a file) throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Workshop
{
    public class Item
    {
        public ulong id { get; set; }
        public string owner { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string file_name { get; set; }
        public List<string> subscribers { get; set; } = new List<string>();
    }

    public static class Store
    {
        static string Root
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("WORKSHOP_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "workshop") : p;
            }
        }

        /// <summary>The local user, as the service knows them.</summary>
        public static string User => Environment.UserName;

        static string ItemFolder(ulong id) => Path.Combine(Root, "items", id.ToString());
        static string DownloadFolder(ulong id) => Path.Combine(Root, "downloads", User, id.ToString());

        public static List<Item> List() =>
            Directory.CreateDirectory(Path.Combine(Root, "items")).GetDirectories()
                .Select(d => JsonSerializer.Deserialize<Item>(File.ReadAllText(Path.Combine(d.FullName, "item.json"))))
                .OrderBy(i => i.id).ToList();

        static void Write(Item item) => File.WriteAllText(Path.Combine(ItemFolder(item.id), "item.json"), JsonSerializer.Serialize(item));

        static void CopyLevel(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from).Where(f => f.EndsWith(".lev") || f.EndsWith(".jpg")))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
        }

        /// <summary>Publishes the level in levelFolder as a new item (id 0) or as an update of item id.</summary>
        public static void Publish(ulong id, string levelFolder, string title, string description)
        {
            List<Item> items = List();
            Item item = items.FirstOrDefault(i => i.id == id && id != 0)
                ?? new Item { id = items.Count == 0 ? 1 : items.Max(i => i.id) + 1, owner = User };
            item.title = title;
            item.description = description;
            item.file_name = Path.GetFileName(levelFolder);
            CopyLevel(levelFolder, ItemFolder(item.id));
            Write(item);
        }

        public static void Subscribe(ulong id, bool subscribe)
        {
            Item item = List().Single(i => i.id == id);
            item.subscribers.Remove(User);
            if (subscribe) item.subscribers.Add(User);
            Write(item);
        }

        /// <summary>Copies the item's files to this user's download folder and returns that folder.</summary>
        public static string Download(ulong id)
        {
            CopyLevel(ItemFolder(id), DownloadFolder(id));
            return DownloadFolder(id);
        }

        /// <summary>The folder the item was downloaded to, or null.</summary>
        public static string Downloaded(ulong id) => Directory.Exists(DownloadFolder(id)) ? DownloadFolder(id) : null;

        public static string PreviewUrl(Item item) => new Uri(Path.Combine(ItemFolder(item.id), item.file_name + ".jpg")).AbsoluteUri;
        public static string InfoUrl(Item item) => new Uri(Path.Combine(ItemFolder(item.id), "item.json")).AbsoluteUri;
    }
}
