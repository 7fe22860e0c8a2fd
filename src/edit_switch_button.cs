/*
 * Keeps a UI button placed over a switch object on screen, and forwards clicks to the GUI as an
 * EditSwitch message carrying that switch. Init must be called with the screen's RectTransform
 * before the button follows anything. Once the target is destroyed, the button destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class edit_switch_button : MonoBehaviour
{

    public button target;

    public GameObject main_gui;

    private bool init;

    private RectTransform screen_rect;

    private RectTransform self_rect;

    private Vector2 screen_point;

    private Vector2 point_in_rect = new Vector2();

    private void Awake()
    {
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    public void Init(RectTransform sr)
    {
        screen_rect = sr;
        self_rect = GetComponent<RectTransform>();
        init = true;

        target.GetMyButton(this.gameObject);

    }

    // Update is called once per frame
    void Update()
    {
        if (init)
        {
            if (target == null)
            {
                Destroy(this.gameObject);
            }
            else {
                // The world position becomes screen pixels, then local coordinates of screen_rect.
                // The null camera is what RectTransformUtility expects for a Screen Space Overlay
                // canvas.
                screen_point = Camera.main.WorldToScreenPoint(target.transform.position);
                RectTransformUtility.ScreenPointToLocalPointInRectangle(screen_rect, screen_point, null, out point_in_rect);
                self_rect.anchoredPosition = point_in_rect;
            }

        }
    }

    private void OnDestroy()
    {
        Destroy(self_rect.gameObject);
    }

    public void EditThisButton() {
        main_gui.SendMessage("EditSwitch", target, SendMessageOptions.DontRequireReceiver);
    }
}
