// Stand-in for the asset-store SimpleTouchController: a screen-space joystick over the mouse.
using UnityEngine;

public class SimpleTouchController : MonoBehaviour
{
    /// Screen point of the stick's centre and its radius in pixels.
    public Vector2 center;
    public float radius = 60f;
    bool pressed;
    Vector2 pressPoint;
    Vector2 touchPosition;

    /// The drag from the press point over the radius, at most 1 long, while a press that began
    /// inside the circle is held; zero otherwise.
    public Vector2 GetTouchPosition => touchPosition;

    void Update()
    {
        Vector2 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            pressed = (mouse - center).magnitude <= radius;
            pressPoint = mouse;
        }
        pressed &= Input.GetMouseButton(0);
        var drag = pressed ? (mouse - pressPoint) / radius : new Vector2(0, 0);
        touchPosition = drag.magnitude > 1 ? drag / drag.magnitude : drag;
    }
}
