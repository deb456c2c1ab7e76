using UnityEngine;

/// <summary>
/// A hit effect: follows its target 1 unit above its pivot and removes itself after timeWait seconds.
/// </summary>
public class HideHit : MonoBehaviour
{
    public Transform target;
    public float timeWait = 1f;

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + Vector3.up;
        }

        timeWait -= Time.deltaTime;
        if (timeWait <= 0)
        {
            Destroy(gameObject);
        }
    }
}
