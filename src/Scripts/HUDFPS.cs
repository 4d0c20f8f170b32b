/*
 * Shows a smoothed frame rate on a Text component on the same object by averaging per-frame rates
 * over each updateInterval, then colors the result by speed.
 */
using UnityEngine;
using UnityEngine.UI;
public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    private Text txt;
    void Start()
    {
        txt = transform.GetComponent<Text>();
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale. At timeScale 1 with 0.02 s frames, each
        // frame adds 50, so 25 frames give 1250/25 = 50 FPS, shown green. A timeScale of 0 reads
        // as 0, shown red.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string format = string.Format("{0:F2} FPS", fps);
            txt.text = format;

            if (fps < 15)
                txt.color = Color.red;
            else
                if (fps < 25)
                txt.color = Color.yellow;
            else
                txt.color = Color.green;
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
