/*
 * Copies the first ten bundled levels out of Resources into the persistent data folder when the
 * scene starts. Level i (1 to 10) ends up on disk as levels/i/i.lev and levels/i/i.jpg.
 */
using System.IO;
using UnityEngine;

public class copy_levels : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        CopyLevels();
    }

    private void CopyLevels() {

        for (int i = 0; i < 10; i++)
        {
            TextAsset t = Resources.Load<TextAsset>("levels/" + (i+1) + "/" + (i + 1) + "lev");

            // WriteAllBytes does not create folders, so the folder is made first. CreateDirectory
            // does nothing when the folder already exists.
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/" + (i + 1));
            File.WriteAllBytes(Application.persistentDataPath + "/levels/" + (i + 1) + "/" + (i + 1) + ".lev", t.bytes);

            t = Resources.Load<TextAsset>("levels/" + (i + 1) + "/" + (i + 1) + "jpg");
            File.WriteAllBytes(Application.persistentDataPath + "/levels/" + (i + 1) + "/" + (i + 1) + ".jpg", t.bytes);

        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
