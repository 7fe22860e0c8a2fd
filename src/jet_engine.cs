/*
 * While on and not paused, pushes every rigidbody inside its trigger along the engine's local back
 * direction each physics step. Particles, blade spin and sound run alongside it. SaveStartPos
 * switches the engine on and GoToStartPos switches it off. Pause stops only the sound and the
 * pushing, leaving particles and blades running.
 */
using System.Collections.Generic;
using UnityEngine;

public class jet_engine : MonoBehaviour
{

    public float force = 100;

    private bool is_on;

    private bool pause;

    private rotarion blades;

    private ParticleSystem parts;

    private List<Rigidbody>  bodies = new List<Rigidbody>();

    private AudioSource aud;

    // Start is called before the first frame update
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        blades = GetComponentInChildren<rotarion>();
        parts = GetComponentInChildren<ParticleSystem>();
    }

    private void On() {
        is_on = true;
        parts.Play();
        blades.OnOff(true);
        aud.Play();
    }

    private void Off() {
        is_on = false;
        parts.Stop();
        blades.OnOff(false);
        aud.Stop();
    }

    private void GoToStartPos() {
        Off();
    }

    private void SaveStartPos() {
        On();
    }

    private void Pause(bool p) {

        if (p)
        {
            aud.Stop();
        }
        else {
            if (is_on) {
                aud.Play();
            }
        }
        pause = p;
    }

    private void FixedUpdate()
    {
        if (is_on && !pause) {
            for (int i = 0; i < bodies.Count; i++)
            {
                if (bodies[i] != null)
                {
                    // Local back is turned into world space first. AddForce uses the default Force
                    // mode, so the same force moves lighter bodies more.
                    bodies[i].AddForce(transform.TransformDirection(Vector3.back) * force);
                }
                else {
                    bodies.RemoveAt(i);
                    // Stepping back keeps the next body from being skipped after the removal
                    // shifts the list.
                    i--;
                }
            }
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (body != null)
        {
            bodies.Add(body);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (body != null)
        {
            bodies.Remove(body);
        }
    }
}
