/*
 * Turns mouse or touch input into a virtual joystick. A press sets a start point, the dot follows
 * the pointer clamped to max_range around that point, and axies receives that offset divided by
 * max_range. In interactive mode the circle and dot appear wherever a press lands inside the
 * parent rect. Otherwise a press can take the stick only after TouchTexture has set its flag, and
 * the dot starts on the circle where it already sits. can_inst acts as the lock: it is false while
 * a press owns the stick, and touched copies it at the end of each Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class joy : MonoBehaviour
{
	/// <summary>
	/// Id of the finger that owns the stick; 100 marks no owning finger and is written back on
	/// release.
	/// </summary>
	int finger = 100;
	public float sensetivity = 0.5f;
	public bool left_screen = true;
	RectTransform touch_area;
	RectTransform roott;
	Image curcle;
	Image dot;
	/// <summary>
	/// Both are in roott's local space; moved_pos first holds the raw pointer point and is then
	/// replaced by its clamped offset from start_pos.
	/// </summary>
	Vector2 start_pos,  moved_pos;

	/// <summary>
	/// True while no press owns the stick; each start path clears it and the release paths set it
	/// again.
	/// </summary>
	bool can_inst = true;
	public bool touched;
	public float max_range;
	public Vector2 axies;
	public bool interactive;

	bool touching_move_texture;
	public bool debug;

	void Awake()
	{
		touch_area = transform.parent.GetComponent<RectTransform>();
		roott = GetComponent<RectTransform>();
		curcle = transform.Find("circle").GetComponent<Image>();
		dot = transform.Find("dot").GetComponent<Image>();

		// Interactive sticks stay hidden until a press inside touch_area shows them.
		if(interactive)
		{
			curcle.gameObject.SetActive(false);
			dot.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the flag that the non-interactive path checks before a press can take the stick.
	/// </summary>
	public void TouchTexture()
	{
		touching_move_texture = true;
	}

	/// <summary>
	/// For a non-interactive stick this is the only place can_inst is set back to true, since the
	/// touch-end branch unlocks only in interactive mode.
	/// </summary>
	public void EndTouchTexture()
	{
		if(interactive)
		{
			curcle.gameObject.SetActive(false);
			dot.gameObject.SetActive(false);
		}
		axies = Vector3.zero;
		touching_move_texture = false;
		dot.rectTransform.anchoredPosition = curcle.rectTransform.anchoredPosition;
		finger = 100;
		can_inst = true;
	}

	void Update()
	{
		// mouse input on the Windows player and editor
		// ----------------------------------------------------
		if (Application.platform == RuntimePlatform.WindowsPlayer | Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (Input.GetMouseButton(0))
			{
				if(interactive)
				{
					if (RectTransformUtility.RectangleContainsScreenPoint(touch_area, Input.mousePosition) && can_inst)
					{
						can_inst = false;
						curcle.gameObject.SetActive(true);
						dot.gameObject.SetActive(true);
						// A null camera is what RectTransformUtility expects for a Screen Space
						// Overlay canvas.
						RectTransformUtility.ScreenPointToLocalPointInRectangle( roott, new Vector2(Input.mousePosition.x, Input.mousePosition.y), null, out start_pos);
						curcle.rectTransform.anchoredPosition = start_pos;
						dot.rectTransform.anchoredPosition = start_pos;
					}
				}
				else
				{
					if(touching_move_texture && can_inst)
					{
						can_inst = false;
						start_pos = this.curcle.rectTransform.anchoredPosition;
						dot.rectTransform.anchoredPosition = start_pos;
					}
				}

				// Runs each frame the button is held once a press owns the stick. Example:
				// max_range 100, start (0,0), pointer at (200,0) clamps to (100,0), so the dot
				// sits at (100,0) and axies is (1,0); a pointer at (30,40) gives axies (0.3,0.4).
				if (!can_inst)
				{
					RectTransformUtility.ScreenPointToLocalPointInRectangle( roott, new Vector2(Input.mousePosition.x, Input.mousePosition.y), null, out moved_pos);
					moved_pos = Vector2.ClampMagnitude(moved_pos - start_pos, max_range);

					dot.rectTransform.anchoredPosition = start_pos + moved_pos;
					axies = moved_pos/max_range;
				}
			}

			// Release clears axies and then calls EndTouchTexture, which resets the rest of the
			// state in both modes.
			if(Input.GetMouseButtonUp(0))
			{
				axies = Vector2.zero;
				if(interactive)
				{
					can_inst = true;
					curcle.gameObject.SetActive(false);
					dot.gameObject.SetActive(false);
				}
				EndTouchTexture();

			}
		}
		// ----------------------------------------------------

		// touch input
		// ----------------------------------------------------
		foreach (Touch t in Input.touches)
		{
			// A new touch can claim the stick only while can_inst is true, so a second finger is
			// ignored until the first is released.
			if(t.phase == TouchPhase.Began)
			{
				if(debug)
					print("can inst is:" + can_inst);
				if(interactive)
				{
					if (RectTransformUtility.RectangleContainsScreenPoint(touch_area, t.position) && can_inst)
					{
						if(debug)
							print("Begain");
						can_inst = false;
						finger = t.fingerId;

						curcle.gameObject.SetActive(true);
						dot.gameObject.SetActive(true);

						RectTransformUtility.ScreenPointToLocalPointInRectangle (roott, new Vector2 (t.position.x, t.position.y), null, out start_pos);

						curcle.rectTransform.anchoredPosition = start_pos;
						dot.rectTransform.anchoredPosition = start_pos;
					}
				}
				else
				{
					if(touching_move_texture && can_inst)
					{
						can_inst = false;
						finger = t.fingerId;

						start_pos = this.curcle.rectTransform.anchoredPosition;

						dot.rectTransform.anchoredPosition = start_pos;
					}
				}
			}
			// Only the owning finger moves the stick, and every phase, Began and Ended included,
			// updates the dot and axies before the end check runs.
			if(t.fingerId == finger)
			{
				if(debug)
					print("Move");
				RectTransformUtility.ScreenPointToLocalPointInRectangle (roott, new Vector2 (t.position.x, t.position.y), null, out moved_pos);
				moved_pos = Vector2.ClampMagnitude(moved_pos - start_pos, max_range);
				
				dot.rectTransform.anchoredPosition = start_pos + moved_pos;
				axies = moved_pos / max_range;

				// On end the axes are zeroed, but can_inst and finger are reset only in
				// interactive mode; a non-interactive stick keeps its lock until EndTouchTexture
				// runs.
				if(t.phase == TouchPhase.Canceled | t.phase == TouchPhase.Ended)
				{
					if(debug)
						print("End");

					axies = Vector3.zero;
					
					if(interactive)
					{
						can_inst = true;
						curcle.gameObject.SetActive(false);
						dot.gameObject.SetActive(false);
						finger = 100;
					}
				}
			}
		}
		// ----------------------------------------------------
		touched = !can_inst;

	}
}
