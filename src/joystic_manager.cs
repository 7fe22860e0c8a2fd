using UnityEngine;

public class joystic_manager : MonoBehaviour
{


}
