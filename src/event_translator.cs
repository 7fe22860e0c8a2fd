using UnityEngine;

public class event_translator : MonoBehaviour
{

    private GameObject constructor;

    // Start is called before the first frame update
    void Start()
    {
        constructor = GameObject.FindGameObjectWithTag("GUI");
    }

    public void AnimEnd() {
        constructor.SendMessage("SwichCategory", SendMessageOptions.DontRequireReceiver);
    }

}
