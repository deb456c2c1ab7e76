/*
 * Drives one unit's battle behaviour on a NavMeshAgent and a PuppetMaster ragdoll. Init loads the
 * unit's record by id, sets health, stopping distance and speed, and swaps the material for
 * enemies. StartBattle must follow it to register the unit with BattleManager and enable the
 * agent, which Awake turns off. After that, each frame picks a target from BattleManager when
 * there is none or it is dead. The unit walks to the target until it is within attack range, then
 * attacks directly or through a spawned projectile each reload period. Damage only lowers health;
 * the death check runs in Update.
 */
using UnityEngine;
using UnityEngine.AI;
using RootMotion.Dynamics;

public class UnitController : MonoBehaviour
{
    /// <summary>
    /// Set by UnitManager on the placement preview copy.
    /// </summary>
    public bool isTemp = false;
    public string unitId;
    public int health;
    private UnitInfo info;
    private NavMeshAgent agent;
    private bool isActive = false;
    private UnitController target;
    private float timeReload = 0f;
    private bool isEnemy;
    private Animator animator;
    private string curAnimation = string.Empty;
    public PuppetMaster puppetMaster;
    private bool isDead = false;
    public Rigidbody rigidbody;
    public SkinnedMeshRenderer meshRenderer;
    public Material enemyMaterial;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.enabled = false;
        animator = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Set to 2 seconds by Damage and counted down every frame; it goes negative once expired.
    /// </summary>
    private float damageCooldown;

    public bool IsCooldown()
    {
        return damageCooldown > 0f;
    }

    public float curDistance;
    public float curCorrectDistance;
    public string attackSound;

    // Update is called once per frame
    void Update()
    {
        damageCooldown -= Time.deltaTime;

        if (isActive && !isDead)
        {
            // A new target is requested only when there is none or the current one has died.
            if (target == null || target.isDead)
            {
                target = BattleManager.instance.GetTarget(this);
            }

            if (target != null)
            {
                // Uses the gap between the two units' edges, not their centres. For example, a
                // centre distance of 5 with thicknesses 1 and 0.5 leaves 3.5, which is outside an
                // attack range of 3, so the unit keeps walking.
                if (Vector3.Distance(transform.position, target.transform.position) - target.info.thickness - info.thickness <= info.attackRange)
                {
                    transform.LookAt(target.transform, Vector3.up);
                    agent.isStopped = true;
                    // The reload timer only counts down while the target is in range. It is reset
                    // to info.timeReload right when an attack fires.
                    if (timeReload <= 0)
                    {
                        timeReload = info.timeReload;
                        if (!string.IsNullOrEmpty(attackSound))
                        {
                            SoundManager.instance.Play(attackSound);      
                        }                        
                        // Forced, so the attack trigger fires again on every shot even if attack
                        // is already the current animation.
                        SetAnimation(info.animationAttack, true);

                        // Melee damage applies immediately. Ranged damage is left to the spawned
                        // projectile.
                        if (!info.isRange)
                        {
                            target.Damage(info.damage, target.transform.position - transform.position);
                        }
                        else
                        {
                            // The projectile prefab is found by name and spawned one unit above
                            // this unit's position.
                            var prefabBullet = BattleManager.instance.bulletPrefabs.Find(f => f.name == info.bulletPrefab);
                            var bullet = Instantiate(prefabBullet, transform.position + Vector3.up, Quaternion.identity);
                            
                            var bulletComponent = bullet.GetComponent<Bullet>();
                            
                            // Prefers a Bullet component that homes on the controller. Otherwise
                            // it falls back to a Trajectory given the target's transform, and if
                            // neither exists no damage is dealt.
                            if(bulletComponent != null)
                                bulletComponent.Init(target, info.damage);
                            else
                            {
                                var trajectory = bullet.GetComponent<Trajectory>();
                                
                                if(trajectory != null)
                                    trajectory.Init(target.transform, info.damage);
                            }
                        }

                        // The hit effect spawns only while the target's 2 second cooldown from
                        // Damage is not running.
                        if (!target.IsCooldown())
                        {
                            var hideHit = Instantiate(BattleManager.instance.prefabHideHit, transform.position + Vector3.up, Quaternion.identity);
                            hideHit.GetComponent<HideHit>().target = target.transform;
                            hideHit.GetComponent<HideHit>().timeWait = 1f;
                        }
                    }
                    else
                    {
                        timeReload -= Time.deltaTime;
                    }
                }
                else
                {
                    agent.isStopped = false;
                    agent.SetDestination(target.transform.position);
                    SetAnimation("run");
                }
            }
            else
            {
                SetAnimation("idle");
            }

            // Checked after acting, so a unit at 0 health still attacks once this frame. isDead
            // then stops the whole block, so Dead runs once.
            if (health <= 0)
            {
                Dead();
            }
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            var bodyPosition = rigidbody.transform.localPosition;
            bodyPosition.y -= 20;
            rigidbody.transform.localPosition = bodyPosition;
        }
    }

    /// <summary>
    /// Triggers the animator only when the animation changes, unless forced. Running fully pins the
    /// puppet to the animation (weight 1); all other states use 0.5.
    /// </summary>
    private void SetAnimation(string anim, bool isForce = false)
    {
        if(curAnimation != anim || isForce)
        {
            animator.SetTrigger(anim);
            if(anim == "run")
            {
                puppetMaster.pinWeight = 1;
            }
            else
            {
                puppetMaster.pinWeight = 0.5f;
            }
        }
        curAnimation = anim;
    }

    /// <summary>
    /// Health is clamped at 0. The force argument is not used here.
    /// </summary>
    public void Damage(int dmg, Vector3 force)
    {
        damageCooldown = 2f;
        
        health -= dmg;
        if(health <= 0)
            health = 0;
    }

    /// <summary>
    /// The id must exist in UnitInfoManager.items, because the record's fields are read right away.
    /// This also resets health to full.
    /// </summary>
    public void Init(string unitId, bool isEnemy)
    {
        this.unitId = unitId;
        info = UnitInfoManager.instance.items.Find(f => f.id == unitId);
        this.isEnemy = isEnemy;
        health = info.health;
        agent.stoppingDistance = info.attackRange;
        agent.speed = info.speedMove;
        if(isEnemy)
        {
            meshRenderer.material = enemyMaterial;
        }
    }

    public bool IsEnemy()
    {
        return isEnemy;
    }

    /// <summary>
    /// Registration and agent enabling happen only here; until then Update does nothing except the
    /// countdown and key check.
    /// </summary>
    public void StartBattle()
    {
        Debug.Log("Unit start battle");
        BattleManager.instance.RegisterUnit(this);
        isActive = true;
        agent.enabled = true;
    }

    /// <summary>
    /// Removes the unit from BattleManager before killing the puppet, so it is no longer handed out
    /// as a target.
    /// </summary>
    private void Dead()
    {
        isDead = true;
        SoundManager.instance.Play("dead");
        BattleManager.instance.RemoveController(this);
        puppetMaster.Kill();
    }
}
