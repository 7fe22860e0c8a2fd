/*
 * Bounces bodies: each contact with a Rigidbody plays the sound and gets an impulse of force along
 * transform.up plus a Jump message.
 */
using UnityEngine;

public class trampline : MonoBehaviour
{
    public AudioSource aud;
    public float force = 10;

    void Awake()
    {
        aud = GetComponent<AudioSource>();
    }


    void Update()
    {

    }


    private void OnCollisionEnter(Collision col)
    {
        // The impulse is applied once per contact, so four contacts with force 10 push with 40.
        for (int i = 0; i < col.contacts.Length; i++)
        {
            Rigidbody rg = col.contacts[i].otherCollider.GetComponent<Rigidbody>();

            if (rg != null)
            {
                aud.Play();
                rg.AddForce(transform.up * force, ForceMode.Impulse);
                rg.SendMessage("Jump", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

}
