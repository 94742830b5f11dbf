/*
 * Shows the average frames per second in an attached GUIText. Each frame adds the rate timeScale /
 * deltaTime, so a 0.02 s frame adds 50. Every updateInterval seconds it prints the mean to two
 * decimals and resets.
 */
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class fps : MonoBehaviour
{
    public float updateInterval;

    private float accum;

    private int frames;

    private float timeleft;

    public fps()
    {
        updateInterval = 0.5f;
    }

    public virtual void Start()
    {
        // Without a GUIText the component disables itself, so Update never runs.
        if (!guiText)
        {
            print("FramesPerSecond needs a GUIText component!");
            enabled = false;
        }
        else
        {
            timeleft = updateInterval;
        }
    }

    public virtual void Update()
    {

        timeleft -= Time.deltaTime;

        accum += Time.timeScale / Time.deltaTime;

        frames++;

        if (!(timeleft > 0f))
        {

            guiText.text = (accum / frames).ToString("f2");

            timeleft = updateInterval;

            accum = 0f;

            frames = 0;
        }
    }

    public virtual void Main()
    {
    }
}
