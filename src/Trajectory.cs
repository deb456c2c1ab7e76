using UnityEngine;

/// <summary>
/// An arcing shot: flies from where it was made to 1 unit above the target's pivot in an arc of the
/// given height, damages the target on landing and removes itself.
/// </summary>
public class Trajectory : MonoBehaviour
{
    public float speed = 8f;
    public float height = 2f;

    private Transform target;
    private int damage;
    private Vector3 startPos;
    private float progress;

    public void Init(Transform target, int damage)
    {
        this.target = target;
        this.damage = damage;
        startPos = transform.position;
    }

    void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 targetPos = target.position + Vector3.up;
        progress += Time.deltaTime * speed / Mathf.Max(Vector3.Distance(startPos, targetPos), 0.01f);
        transform.position = Vector3.Lerp(startPos, targetPos, progress) + Vector3.up * height * 4f * progress * (1f - progress);

        if (progress >= 1f)
        {
            target.GetComponent<UnitController>().Damage(damage, Vector3.zero);
            Destroy(gameObject);
        }
    }
}
