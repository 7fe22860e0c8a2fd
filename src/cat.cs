/*
 * A collectible that vanishes when the player touches it during play. It reports its obj_id to a
 * steam_atchvments object if one exists, then disables its colliders, animation and renderers.
 * GoToStartPos shows it again.
 */
using UnityEngine;

public class cat : MonoBehaviour {

	bool game_start;

	Collider[] colls;

	Animation anim;

	MeshRenderer[] mr;


	// Use this for initialization
	void Awake () {
		colls = GetComponentsInChildren<Collider> ();
		anim = GetComponent<Animation> ();
		mr = GetComponentsInChildren<MeshRenderer> ();
	}
	
	void SaveStartPos()
	{
		// Only box colliders are disabled at game start, and other collider types stay active.
		for (int i = 0; i < colls.Length; i++) {
			if (colls [i].GetType () == typeof(BoxCollider))
				colls [i].enabled = false;
		}
		game_start = true;
	}

	void GoToStartPos()
	{
		game_start = false;
		ActivateCat (true);
	}

	void ActivateCat(bool e)
	{
		for (int i = 0; i < colls.Length; i++) {
			colls[i].enabled = e;
		}
		anim.enabled = e;
		for (int i = 0; i < mr.Length; i++) {
			mr[i].enabled = e;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Touches before SaveStartPos, or after GoToStartPos, are ignored.
		if (game_start && other.tag == "Player") {
			steam_atchvments  sa= FindObjectOfType <steam_atchvments>();
			if (sa != null) {
				sa.SetCat (gameObject.GetComponent <obj_id>());
			}
			ActivateCat (false);
		}
	}
}
