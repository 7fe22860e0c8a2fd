/*
 * Holds the direction set by the on-screen arrow buttons. Each press handler sets an axis to plus
 * or minus one, each release handler zeroes it, and ball_control reads axies every frame.
 */
using UnityEngine;

public class buttons_man : MonoBehaviour {
	public Vector2 axies;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpDown()
	{
		axies.y = 1f;
	}
	public void UpUp()
	{
		axies.y = 0f;
	}
	public void DownDown()
	{
		axies.y = -1f;
	}
	public void DownUp()
	{
		axies.y = 0f;
	}
	public void LeftDown()
	{
		axies.x = -1f;
	}
	public void LeftUp()
	{
		axies.x = 0f;
	}
	public void RightDown()
	{
		axies.x = 1f;
	}
	public void RightUp()
	{
		axies.x = 0f;
	}
}
