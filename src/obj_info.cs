using UnityEngine;
using UnityEngine.UI;

public class obj_info : MonoBehaviour {

    public bool hide;
    public bool deletable = true;
    public bool can_duplicate = true;
    public Sprite ico;
    public int category;
    public int name_index;
    public bool scalable;
    public bool rotatable;
    

    // Use this for initialization
    void Start () {
       
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
