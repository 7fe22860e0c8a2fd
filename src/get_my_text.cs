/*
 * Fills this Text with entry my_id of the localizator's lang table on Awake, and reads it again
 * each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class get_my_text : MonoBehaviour
{
    public int my_id;

    private localizator loc;

    private Text txt;

    private void Awake()
    {
        GetMyText();
    }

    void GetMyText() {
        loc = FindObjectOfType<localizator>();
        txt = GetComponent<Text>();
        txt.text = loc.lang[my_id];
    }

    private void OnEnable()
    {
        GetMyText();
    }

}
