using UnityEngine;

public class fix_ids : MonoBehaviour
{

    private GameObject root_obj;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) {
            root_obj = GameObject.FindGameObjectWithTag("root");
            FixIDS();
        }
        
    }

    void FixIDS() {
        obj_id[] id = root_obj.GetComponentsInChildren<obj_id>();

        for (int i = 0; i < id.Length; i++)
        {
            id[i].SetID(string.Empty);
        }

    }

}
