/*
 * Drives a door's Animator from a trigger volume. A physics object with use_physics set, or the
 * ball, opens the door on entry while the door is on, and the door closes once no tracked body is
 * left inside. enter_index holds the bodies currently inside, and Update drops destroyed ones.
 * Pause freezes the animation and makes the trigger ignore arrivals and departures. SaveStartPos
 * enables the trigger, while GoToStartPos disables it, empties the list and sends the door closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class door : MonoBehaviour
{

    public bool is_on = true;

    private Animator anim;

    private bool is_open;

    private bool pause = true;

    public List<Rigidbody> enter_index;

    private SkinnedMeshRenderer rend;

    public Material on_material;

    public Material off_material;

    private AudioSource aud;

    public AudioClip open_sound;

    public AudioClip close_sound;

    private Collider trigger;

    // Start is called before the first frame update
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        rend = GetComponentInChildren<SkinnedMeshRenderer>();
        FindTrigger();
    }

    private void FindTrigger() {

        // When several colliders are triggers, the last one found is used.
        Collider[] coll = GetComponents<Collider>();

        for (int i = 0; i < coll.Length; i++)
        {
            if (coll[i].isTrigger) {
                trigger = coll[i];
            }
        }
    }

    public void OpenSound() {
        aud.clip = open_sound;
        aud.Play();
    }

    public void CloseSound() {
        aud.clip = close_sound;
        aud.Play();
    }

    private void SaveStartPos() {
        trigger.enabled = true;
    }

    private void GoToStartPos() {
        trigger.enabled = false;
        // Emptying the list keeps bodies counted in a previous run from opening the door again.
        enter_index.Clear();
        anim.SetBool("Open", false);
        anim.SetTrigger("close");
    }

    private void On()
    {
        // Turning on opens the door at once if bodies are already inside, since they were recorded
        // while it was off.
        if (enter_index.Count > 0)
        {
            anim.SetBool("Open", true);
        }

        rend.material = on_material;
        is_on = true;
    }

    private void Off()
    {
        rend.material = off_material;
        is_on = false;
    }

    private void Pause(bool e)
    {
        pause = e;
        if (pause)
        {
            anim.speed = 0;
        }
        else {
            anim.speed = 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (enter_index.Count > 0) {
            for (int i = 0; i < enter_index.Count; i++)
            {
                // Destroyed bodies compare equal to null and are taken out of the list.
                if (enter_index[i] == null) {
                    enter_index.RemoveAt(i);
                }
            }
            // Once destroyed bodies leave the list empty, the door closes, unless the door is
            // paused.
            if (!pause && enter_index.Count == 0)
            {
                anim.SetBool("Open", false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!pause)
        {
            Rigidbody body = other.GetComponent<Rigidbody>();

            if (body != null)
            {
                if ((body.GetComponent<phy_obj>() != null && body.GetComponent<phy_obj>().use_physics) || body.GetComponent<ball_control>() != null)
                {
                    enter_index.Add(body);
                    // A door that is off still records the body, so On can open it later.
                    if (is_on)
                    {
                        anim.SetBool("Open", true);
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!pause)
        {
            Rigidbody body = other.GetComponent<Rigidbody>();

            if (body != null)
            {
                if (body.GetComponent<phy_obj>() != null || body.GetComponent<ball_control>())
                {
                    enter_index.Remove(body);
                    // The door closes only when the last tracked body has left.
                    if (enter_index.Count == 0)
                    {
                        anim.SetBool("Open", false);
                    }
                }
            }
        }
    }

}
