/*
 * Runs the level-finish sequence when it is on and the player enters. The player is made kinematic
 * and eased onto the "point" child, then three armature bones spin up for animation_time seconds.
 * After that the player is hidden, particles play and the GUI gets GameWin two seconds later.
 * state moves from wait_player to move_player, then animation, then ready. ResetFinish clears the
 * bone pose, spin speed and timer but leaves state as it is. Pausing is switched off through
 * SetCanPause as soon as the player arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class finish_trigger : MonoBehaviour
{
    private GameObject main_gui;

    private Transform point;

    private ParticleSystem parts;

    private Transform first_bone;
    private Transform two_bone;
    private Transform three_bone;

    private float cur_animation_speed;

    public float animation_speed = 1;

    public float move_player_speed = 1;

    public float animation_time = 3;

    public float animation_timer;

    private GameObject player;

    private AudioSource aud;

    public string state = "wait_player";

    private bool is_on;

    // Start is called before the first frame update
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        point = transform.Find("point");
        parts = point.GetComponent<ParticleSystem>();
        first_bone = transform.Find("Armature/root/1");
        two_bone = transform.Find("Armature/root/2");
        three_bone = transform.Find("Armature/root/3");
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    private void TurnOff() {
        is_on = false;
    }

    private void TurnOn() {
        is_on = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (state == "move_player") {
            // Lerp with a per-frame fraction eases in and never lands exactly on the point, so the
            // 0.1 distance test ends the move. Rotation eases at four times the rate.
            player.transform.position = Vector3.Lerp(player.transform.position, point.position, move_player_speed * Time.deltaTime);
            player.transform.rotation = Quaternion.Lerp(player.transform.rotation, point.transform.rotation, move_player_speed * Time.deltaTime * 4);

            if (Vector3.Distance(point.position, player.transform.position) < 0.1f)
            {
                state = "animation";
                aud.Play();
            }
        }

        if (state == "animation") {
            // Speed grows by animation_speed each second, and each frame rotates by the current
            // speed in degrees, so the spin accelerates. The middle bone turns the opposite way.
            cur_animation_speed += animation_speed * Time.deltaTime;

            first_bone.Rotate(Vector3.right, cur_animation_speed);
            two_bone.Rotate(Vector3.right, -cur_animation_speed);
            three_bone.Rotate(Vector3.right, cur_animation_speed);

            animation_timer += Time.deltaTime;

            if (animation_timer > animation_time) {
                state = "ready";
                player.GetComponent<MeshRenderer>().enabled = false;
                parts.Play();
                StartCoroutine(WinMessage());
            }
        }

        // After the win the spin winds down at the same rate until the speed reaches zero or just
        // below it.
        if (state == "ready" && cur_animation_speed > 0) {
            cur_animation_speed -= animation_speed * Time.deltaTime;

            first_bone.Rotate(Vector3.right, cur_animation_speed);
            two_bone.Rotate(Vector3.right, -cur_animation_speed);
            three_bone.Rotate(Vector3.right, cur_animation_speed);

            animation_timer += Time.deltaTime;
        }
    }

    private IEnumerator WinMessage() {

        yield return new WaitForSeconds(2);

        main_gui.SendMessage("GameWin", SendMessageOptions.DontRequireReceiver);
    }

    public void ResetFinish() {
        aud.Stop();
        cur_animation_speed = 0;
        first_bone.localRotation = Quaternion.identity;
        two_bone.localRotation = Quaternion.identity;
        three_bone.localRotation = Quaternion.identity;

        animation_timer = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        // The trigger counts only after TurnOn, since is_on starts false.
        if (is_on && (other.tag == "Player"))
        {
            player = other.gameObject;
            player.GetComponent<Rigidbody>().isKinematic = true;
            state = "move_player";
            main_gui.SendMessage("SetCanPause", false, SendMessageOptions.DontRequireReceiver);
        }
    }
}
