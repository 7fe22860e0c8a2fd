using UnityEngine;

public class patricle_call : MonoBehaviour {

    public bool parent;
    public GameObject target;
    public string void_name = "PartsStop";
	// Use this for initialization
	void Awake () {
	    if (parent){
            target = gameObject.transform.parent.gameObject;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnParticleSystemStopped(){

        target.SendMessage(void_name, SendMessageOptions.DontRequireReceiver);
    }
}
