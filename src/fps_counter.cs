/*
 * Shows the average frames per second on a Text every half second. The text is coloured red below
 * 20, yellow from 20 up to 30, and green above 30.
 */
using UnityEngine;
using UnityEngine.UI;

public class fps_counter : MonoBehaviour
{
    Text tex;
    float updateInterval = .5f;

    float accum = 0;
    float frames = 0;
    float timeleft;


    void Awake()
    {
        tex = GetComponent<Text>();

        timeleft = updateInterval;

    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Summing timeScale / deltaTime each frame and dividing by the frame count gives the mean
        // rate. For example, frames of 0.02 s at timeScale 1 average 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0)
        {

            tex.text = "FPS: " + (accum / frames).ToString("f2");

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }


        if ((accum / frames) < 20)
        {
            tex.color = Color.red;

        }

        if ((accum / frames) >= 20 && (accum / frames) < 30)
        {
            tex.color = Color.yellow;
        }

        if ((accum / frames) > 30)
        {
            tex.color = Color.green;
        }

    }
}
