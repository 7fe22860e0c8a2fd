/*
 * Empty MonoBehaviour with no fields or methods; attaching it adds nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class workshop_manager : MonoBehaviour
{
 
}
