/*
 * Highlights one gizmo handle. Select(true) sets select_color at once. While the handle is
 * unselected, Update fades the material colour back to the colour read in Awake at
 * color_anim_speed per second.
 */
using UnityEngine;

public class gizmo_trigger : MonoBehaviour {

    public Vector3 axis;

    public GizmoType gt;

    public Color select_color = Color.yellow;

    public float color_anim_speed = 1;

    private Color normal_color;

    private bool selected;

    private MeshRenderer rend;

    // Use this for initialization
    void Awake ()
    {
        rend = GetComponent<MeshRenderer>();
        // Reading rend.material gives this renderer its own material instance, so colour changes
        // stay on this handle.
        normal_color = rend.material.color;
    }

    public void Select(bool s) {
        if (s) {
            rend.material.color = select_color;
        }
        selected = s;
    }
	
	// Update is called once per frame
	void Update ()
    {
		if (!selected) {
            rend.material.color = Color.Lerp(rend.material.color, normal_color, color_anim_speed * Time.deltaTime);
        }
	}

    bool CheckColor(Color a, Color b)
    {

        if (a.r - b.r > 0.01f) {
            return false;
        }

        if (a.g - b.g > 0.01f)
        {
            return false;
        }

        if (a.b - b.b > 0.01f)
        {
            return false;
        }

        return true;
    }

}
