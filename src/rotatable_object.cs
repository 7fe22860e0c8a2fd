/*
 * Spins the child rigidbody "rot" about an axis relative to this object's rotation while its audio
 * plays. Update advances the angle and builds the target rotation, and FixedUpdate applies it with
 * MoveRotation. SaveStartPos records the start rotation and starts spinning, GoToStartPos stops
 * and restores it, and Pause freezes both spin and sound.
 */
using UnityEngine;

public class rotatable_object : MonoBehaviour {

    Rigidbody rot_object;
    public float speed = 1;
    public Vector3 axis = new Vector3(0, 1, 0);
    float angle = 0;
    Quaternion rot;
    bool is_on;
    bool pause;
    AudioSource aud;
    Quaternion start_rot;
    Quaternion cur_rot;

	// Use this for initialization
	void Awake () {
        aud = GetComponent<AudioSource>();
        rot_object = transform.Find("rot").GetComponent<Rigidbody>();
    }

    void SaveStartPos(){
        start_rot = rot_object.rotation;
        On();
    }

    void GoToStartPos(){
        is_on = false;
        aud.Stop();
        rot_object.rotation = start_rot;
        angle = 0;
    }

    void Pause(bool p){
        if (p)
        {
            aud.Pause();
        }
        else
        {
            if (is_on)
            {
                aud.Play();
            }
        }
        pause = p;
    }

    void Off(){
        is_on = false;
        aud.Stop();
    }

    void On(){
        is_on = true;
        rot = rot_object.rotation;
        aud.Play();
    }
	// Update is called once per frame
	void Update () {
        if (is_on && !pause)
        {
            angle += speed * Time.deltaTime;
            // Wraps the angle once it passes 360: for example, 359.5 plus a 1-degree step gives
            // 360.5, which is reset to 0.
            if (angle > 360){
                angle = 0;
            }
            cur_rot = Quaternion.AngleAxis(angle, axis);
            rot = transform.rotation * cur_rot;
        }
    }

    void FixedUpdate(){
        if (is_on && !pause)
        {
            rot_object.MoveRotation(rot);
        }
    }
}
