/*
 * Moves a kill zone below the lowest part of a level while a game runs, and plays a sound and
 * sends GameLose to the GUI when the player touches it. InitGame must run before any touch counts.
 * StopGame puts the zone back at its saved position and turns it off again.
 */
using UnityEngine;

public class death_trigger : MonoBehaviour
{

    private GameObject main_gui;

    private AudioSource aud;

    private Vector3 start_pos;

    private Vector3 game_pos;

    private bool init;

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    public void InitGame(Transform root) {
        start_pos = transform.position;
        game_pos = start_pos;
        game_pos.y = GetLastYPos(root);
        transform.position = game_pos;
        init = true;
    }

    public void StopGame() {
        transform.position = start_pos;
        init = false;
    }

    private float GetLastYPos(Transform root) {

        Transform[] child = root.GetComponentsInChildren<Transform>();

        // The search starts at 0, so the result is at most -10 even when every child is above y=0.
        // For example, a lowest child at y=-3 gives -13.
        float temp = 0;

        for (int i = 0; i < child.Length; i++)
        {
            if (child[i].position.y < temp) {
                temp = child[i].position.y;
            }
        }

        return temp - 10;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (init && other.tag == "Player")
        {
            aud.Play();
            main_gui.SendMessage("GameLose", SendMessageOptions.DontRequireReceiver);
        }
    }
}
