/*
 * Shows a smoothed frame rate on the attached UILabel. Each frame moves the running frame time 10%
 * toward the latest delta, and every updateInterval seconds the label is rewritten with FPS and
 * milliseconds.
 */
using UnityEngine;

public class FPSLabel : MonoBehaviour
{
    float deltaTime = 0.0f;
    private float timeleft;
    private UILabel label;
    public float updateInterval = 0.5f;

	// Use this for initialization
	void Start ()
	{
	    label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
        timeleft -= Time.deltaTime;
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	    float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
        if (timeleft <= 0.0)
        {
            label.text = string.Format("{0:0.} FPS ({1:0.0} ms)", fps, msec);
            timeleft = updateInterval;
        }
	}
}
