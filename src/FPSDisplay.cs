/*
 * Shows frame time and frames per second, smoothed by moving a running average ten percent toward
 * each unscaled frame delta.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    public Text textFps;

    float deltaTime = 0.0f;

    void Update()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        textFps.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }
}
