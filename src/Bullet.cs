/*
 * Homes a projectile on a point one unit above the target, moving at a fixed speed each frame.
 * Init must supply the target and the damage. Damage is applied only on reaching that point, and
 * the collider turns on within one unit of it while the target is not in cooldown.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 5f;

    private UnitController target;

    private int damage;

    private Collider collider;
    void Start()
    {
        collider = GetComponent<Collider>();
        // Stays disabled until the bullet nears its target.
        collider.enabled = false;
    }

    void Update()
    {
        // A target destroyed while the bullet is in flight takes the bullet with it.
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 targetPos = target.transform.position + Vector3.up;

        transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
        transform.LookAt(targetPos);

        if (!target.IsCooldown() && Vector3.Distance(transform.position, targetPos) < 1f)
        {
            collider.enabled = true;
        }

        if (Vector3.Distance(transform.position, targetPos) < 0.01f)
        {
            target.Damage(damage, Vector3.zero);
            Destroy(gameObject);
        }
    }

    public void Init(UnitController target, int damage)
    {
        this.target = target;
        this.damage = damage;
    }
}
