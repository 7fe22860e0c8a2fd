/*
 * Freezes and resumes a rigidbody and returns it to a saved pose. Pause stores the velocities and
 * makes the body kinematic, and unpausing restores them. GoToStartPos puts back the pose captured
 * by SaveStartPos with all motion zeroed.
 */
using UnityEngine;

public class phy_obj : MonoBehaviour {

    Rigidbody body;
    Vector3 start_pos;
    Quaternion start_rot;
    public bool use_physics;
    Vector3 pause_speed;
    Vector3 pause_angular_speed; 
	// Use this for initialization
	void Awake () {
        body = GetComponent<Rigidbody>();
	}

    void Pause(bool p){
        // Pause only acts when use_physics is set. On resume, kinematic is cleared first so the
        // stored velocities apply to a simulated body.
        if (use_physics){
            if (p){
                pause_speed = body.velocity;
                pause_angular_speed = body.angularVelocity;
                body.isKinematic = true;
            }
            else{
                body.isKinematic = false;
                body.velocity = pause_speed;
                body.angularVelocity = pause_angular_speed;
            }
        }
    }

    void FixedUpdate()
    {
        // Non-kinematic bodies are woken every physics step, so they never fall asleep.
        if (!body.isKinematic)
        {
            body.WakeUp();
        }
    }
    
    
    void SaveStartPos(){
        start_pos = transform.position;
        start_rot = transform.rotation;
    }

    void GoToStartPos(){
        transform.position = start_pos;
        transform.rotation = start_rot;
        pause_speed = Vector3.zero;
        pause_angular_speed = Vector3.zero;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
    }
}
