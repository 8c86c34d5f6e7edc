/*
 * Ranged enemy driven by the base Enemy state machine. Warmup waits warmupTime, Idle waits for the
 * target to come within viewRange, Aim waits aimTime, Attack spawns one pooled projectile, and
 * Recover waits recoverTime before returning to Idle. startTime is reset on each transition, so
 * every state measures its own duration; with the defaults a shot comes at most every 3.5 seconds.
 */
using UnityEngine;

public class RangeEnemy : Enemy
{
    private float startTime;
    private Vector3 direction;

    public float viewRange = 10f, warmupTime = 1f, aimTime = 1.5f, attackTime = 0.5f, recoverTime = 1.5f;
    public GameObject projectile;
    public Transform spawnPoint;
    public bool Rotate;

    /// <summary>
    /// Makes Attack spawn only one projectile per visit; Aim clears it before each attack.
    /// </summary>
    private bool hasFired;

    void Start()
    {
        base.Start();

        if (!spawnPoint)
        {
            // Without a spawn point, shots start from the enemy's own position.
            spawnPoint = transform;
        }
    }

    void OnEnable()
    {
        base.OnEnable();

        startTime = Time.time;

        if (anim)
        {
            // Random.Range(0, 2) yields 0 or 1, which maps to a facing of -1 or 1.
            anim.SetFloat("DirectionX", Random.Range(0, 2) * 2 - 1);
            anim.SetFloat("DirectionY", 0f);
        }
    }

    protected override void Warmup()
    {
        if (Time.time >= startTime + warmupTime)
        {
            startTime = Time.time;
            State = EnemyState.Idle;
        }
    }

    protected override void Idle()
    {
        // Compares squared distances to avoid a square root; a viewRange of 10 means within 100
        // squared units.
        if ((target.position - transform.position).sqrMagnitude <= viewRange * viewRange)
        {
            // Get direction
            direction = (target.position - transform.position).normalized;

            if (anim)
            {
                // Only the dominant axis is set, e.g. direction (0.8, -0.6) gives X 1 and Y 0; an
                // exact diagonal gives 0 for both.
                anim.SetFloat("DirectionX", Mathf.Abs(direction.x) > Mathf.Abs(direction.y) ? Mathf.Sign(direction.x) : 0f);
                anim.SetFloat("DirectionY", Mathf.Abs(direction.y) > Mathf.Abs(direction.x) ? Mathf.Sign(direction.y) : 0f);
                anim.SetTrigger("Aim");
            }

            startTime = Time.time;
            State = EnemyState.Aim;
        }
    }

    protected override void Aim()
    {
        // The direction is taken again after the wait, since the target may have moved while
        // aiming.
        if (Time.time >= startTime + aimTime)
        {
            // Get direction
            direction = (target.position - transform.position).normalized;

            // Rotate object
            if (Rotate)
            {
                transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
            }

            if (anim)
            {
                anim.SetFloat("DirectionX", Mathf.Abs(direction.x) > Mathf.Abs(direction.y) ? Mathf.Sign(direction.x) : 0f);
                anim.SetFloat("DirectionY", Mathf.Abs(direction.y) > Mathf.Abs(direction.x) ? Mathf.Sign(direction.y) : 0f);

                anim.SetTrigger("Attack");
            }

            hasFired = false;
            startTime = Time.time;
            State = EnemyState.Attack;
        }
    }

    protected override void Attack()
    {
        if (!hasFired)
        {
            // Get direction to target
            direction = (target.position - spawnPoint.position).normalized;

            hasFired = true;

            // Pulls the projectile from the "Items" pool by the prefab's name and gives it its
            // start position and direction.
            var item = PoolMaster.SpawnReference("Items", projectile.name);
            item.GetComponent<IProjectile>().SetUp(spawnPoint.position, direction);
        }

        if (Time.time >= startTime + attackTime)
        {
            if (anim)
            {
                anim.SetTrigger("Recover");
            }

            startTime = Time.time;
            State = EnemyState.Recover;
        }
    }

    protected override void Recover()
    {
        if (Time.time >= startTime + recoverTime)
        {
            startTime = Time.time;
            State = EnemyState.Idle;
        }
    }

    void OnDrawGizmos()
    {
        if (State != EnemyState.Dead)
        {
            Gizmos.color = Color.yellow;

            Gizmos.DrawWireSphere(transform.position, viewRange);
        }
    }
}
