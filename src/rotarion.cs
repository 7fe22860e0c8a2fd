using UnityEngine;

public class rotarion : MonoBehaviour {

    public bool onoff = true;
    public Vector3 axis;
    public float speed;

    public void OnOff(bool e){
        onoff = e;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (onoff)
            transform.Rotate(axis, speed * Time.deltaTime);
	}
}
