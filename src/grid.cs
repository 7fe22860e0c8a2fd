using UnityEngine;

public class grid : MonoBehaviour
{

    public float pos_y = 5;

    private Transform root_obj;

    private Vector3 pos;

    // Start is called before the first frame update
    void Awake()
    {
        root_obj = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        pos.y = root_obj.position.y - pos_y;
        pos.x = 0.5f;
        pos.z = 0.5f;
        transform.position = pos;
        transform.rotation = Quaternion.Euler(90, 0, 0);
    }
}
