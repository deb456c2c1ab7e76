/*
 * Pans the camera from touch input: y moves along world forward, x along the camera's own right
 * axis, scaled per frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public SimpleTouchController controller;

    public float speedMovements = 5f;

    void Start()
    {
        
    }

    void Update()
    {
        transform.position += Vector3.forward * controller.GetTouchPosition.y * Time.deltaTime * speedMovements + transform.right * controller.GetTouchPosition.x * Time.deltaTime * speedMovements;
    }
}
