/*
 * Shows a localized help box for an editor button that follows the mouse. Awake finds the shared
 * help window under the GUI object and starts fetching the text after a short delay. ShowHelp and
 * HideHelp toggle the window, and disabling the button hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class editor_button_info : MonoBehaviour
{

    private localizator loc;

    public int name_index;

    private RectTransform parent_rect;
    private RectTransform info_window;

    private string text;

    private Text help_text;

    private Vector2 help_pos = Vector2.zero;

    private bool show;

    private void Awake()
    {
        GameObject main = GameObject.FindGameObjectWithTag("GUI");
        parent_rect = main.transform.Find("editor").GetComponent<RectTransform>();
        info_window = main.transform.Find("editor/button_help_window").GetComponent<RectTransform>();
        help_text = info_window.transform.Find("Text").GetComponent<Text>();

        StartCoroutine(GetText());
    }

    private IEnumerator GetText() {
        // The lang table is read only after 0.1 s. If ShowHelp is called before then, it has no
        // text to show.
        yield return new WaitForSeconds(0.1f);
        loc = FindObjectOfType<localizator>();
        text = loc.lang[name_index];
    }

    private void OnDisable()
    {
        show = false;
        info_window.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (show) {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent_rect, Input.mousePosition, null, out help_pos);
            // With a centred pivot, adding half the window size plus 10 puts the top-left corner
            // 10 units right of and below the cursor. For example, a 200x100 window is centred at
            // cursor + (110, -60).
            info_window.anchoredPosition = help_pos + new Vector2(info_window.sizeDelta.x/2 + 10, - (info_window.sizeDelta.y / 2) - 10);
        }
    }

    public void ShowHelp() {
        help_text.text = text;
        show = true;
        info_window.gameObject.SetActive(true);
    }

    public void HideHelp()
    {
        show = false;
        info_window.gameObject.SetActive(false);
    }
}
