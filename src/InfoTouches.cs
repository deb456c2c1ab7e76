/*
 * Each frame, writes the current touch positions reported by the left and right
 * SimpleTouchController into their matching UI texts as labelled x and y lines.
 */
using UnityEngine;

public class InfoTouches : MonoBehaviour
{
    public UnityEngine.UI.Text leftText;
    public UnityEngine.UI.Text rightText;
    public SimpleTouchController leftController;
    public SimpleTouchController rightController;

    void Update()
    {
        leftText.text = "Left Touch:\nx: " + leftController.GetTouchPosition.x + "\ny: " + leftController.GetTouchPosition.y;
        rightText.text = "Right Touch:\nx: " + rightController.GetTouchPosition.x + "\ny: " + rightController.GetTouchPosition.y;
    }
}
