/*
 * Reports once when the object falls below min_pos_y. If it carries an obj_id and a
 * steam_atchvments exists, the obj_id is passed to the setter matching its Phytype.
 */
using UnityEngine;

public class phys_atchiv : MonoBehaviour {


    public float min_pos_y = -50;
    bool can = true;
    public Phytype obj_type;
	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
       
        if (can){
            if (transform.position.y < min_pos_y) {
                // Cleared before any checks, so the report is attempted only once even when no
                // obj_id or steam_atchvments is found.
                can = false;
                if (gameObject.GetComponent<obj_id>() != null) {
                    steam_atchvments _atch = FindObjectOfType<steam_atchvments>();
                    if(_atch != null) {
                        if(obj_type == Phytype.barrel) {
                            _atch.SetBarel(gameObject.GetComponent<obj_id>());
                        }
                        if(obj_type == Phytype.box) {
                            _atch.SetBox(gameObject.GetComponent<obj_id>());
                        }
                        if(obj_type == Phytype.sphere) {
                            _atch.SetSpheres(gameObject.GetComponent<obj_id>());
                        }
                    }
                }
            }
        }

	}
    public enum Phytype
    {
        barrel,
        box,
        sphere
    }
}
