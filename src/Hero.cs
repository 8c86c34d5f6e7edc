/*
 * Moves the hero in fixed-length dashes. Attack picks a heading toward the target with random
 * spread, and Move eases the hero along it over distance/speed seconds, sweeping for enemies to
 * send Hit. State runs Idle, Attack, Recover, then Idle again. Dead ends the round through
 * Game.Over after a slow-motion second. Reach, speed and spread come from the equipped skin's
 * normalized level at Initialize.
 */
using DG.Tweening;
using UnityEngine;

public enum HeroState { Idle, Attack, Recover, Dead }

public class Hero : MonoBehaviour
{
    public HeroState State { get; protected set; }

    private float startTime;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 finalPosition;
    private Vector3 direction;

    private float distance = 5f;
    private float distanceMin = 4f;
    private float distanceMax = 5f;

    private float speed = 10f;
    private float speedMin = 10f;
    private float speedMax = 20f;

    public bool Rotate = false;

    private float halfAngle = 25;
    private float halfAngleMin = 25;
    /// <summary>
    /// Max is smaller than Min, so the spread narrows as the skin levels up.
    /// </summary>
    private float halfAngleMax = 5;

    private Ease ease = Ease.OutCubic;

    private CircleCollider2D collider;
    private SpriteRenderer spriteRenderer;
    private Animator anim;

    void Awake()
    {
        collider = GetComponentInChildren<CircleCollider2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();
    }

    public void Initialize()
    {
        State = HeroState.Idle;

        transform.position = startPosition = targetPosition = finalPosition = new Vector3(0, 0.5f, 0);


        // For example, LevelNormalized 0.5 gives distance 4.5, speed 15 and a half-angle of 15
        // degrees, so a dash lasts 0.3 s.
        distance = Mathf.Lerp(distanceMin, distanceMax, PlayerData.Skin.LevelNormalized);
        speed = Mathf.Lerp(speedMin, speedMax, PlayerData.Skin.LevelNormalized);
        halfAngle = Mathf.Lerp(halfAngleMin, halfAngleMax, PlayerData.Skin.LevelNormalized);

        if (anim)
        {
            anim.Play("Idle");
            anim.SetFloat("DirectionX", 0f);
            anim.SetFloat("DirectionY", -1f);
            anim.SetBool("Attack", false);
        }
    }

    void Update()
    {
        if (GameData.State == GameState.Play && State != HeroState.Dead)
        {
            GetInput();
            Move();
            Animate();
        }
    }

    private void GetInput()
    {
        // A new dash can start while recovering, not only when idle.
        if (State == HeroState.Idle || State == HeroState.Recover)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Attack(Camera.main.ScreenToWorldPoint(Input.mousePosition).ClampZAxis());
            }
        }
    }

    public void Attack(Vector3 position)
    {
        startPosition = transform.position;
        targetPosition = position;

        // The click only sets the heading. The direction is rotated by a random angle within plus
        // or minus halfAngle, and the dash always covers distance, however far away the click was.
        direction = Quaternion.Euler(0, 0, Random.Range(-halfAngle, halfAngle)) * Vector3.Normalize(targetPosition - startPosition);
        targetPosition = startPosition + direction * distance;
        // finalPosition is where the clamped path ends; it is used to detect arrival when the
        // target lies outside the playground.
        finalPosition = GlobalData.ClampToPlayground(targetPosition);

        if (Rotate)
        {
            transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
        }

        if (anim)
        {
            // When the absolute x and y components are equal, both parameters become 0.
            anim.SetFloat("DirectionX",
              Mathf.Abs(direction.x) > Mathf.Abs(direction.y) // If the direction.x is greater then direction.y
                ? Mathf.Sign(direction.x) // Send the sign(-1 or 1)
                : 0 // Otherwise send 0
            );

            anim.SetFloat("DirectionY",
              Mathf.Abs(direction.y) > Mathf.Abs(direction.x) // Same logic for Y direction
                ? Mathf.Sign(direction.y)
                : 0
            );

            anim.SetBool("Attack", true);
        }

        startTime = Time.time;
        State = HeroState.Attack;

        PoolMaster.Spawn("FX", "Cloud", transform.position + new Vector3(0f, -0.25f));
        // Integer Random.Range excludes its upper bound, so the clip suffix is 1 or 2.
        SoundManager.Instance.PlayFx("Sounds/Fx/HeroAttack" + UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(0.4f, 0.6f), UnityEngine.Random.Range(0.9f, 1.5f));
    }

    private void Move()
    {
        if (State == HeroState.Attack || State == HeroState.Recover)
        {
            // Fraction of the dash time elapsed; once it passes 1 the dash is over.
            float progress = (Time.time - startTime) / (distance / speed);

            if (progress <= 1)
            {
                // Clamping each frame keeps the hero sliding along the playground edge instead of
                // leaving it.
                Vector3 newPos = GlobalData.ClampToPlayground(Vector3.Lerp(startPosition, targetPosition, DOVirtual.EasedValue(0, 1, progress, ease)));

                // Only the Attack phase deals hits. The cast sweeps the collider from the current
                // position along this frame's step, on the Enemy layer only, so enemies between
                // frames are not skipped.
                if (State == HeroState.Attack)
                {
                    // Detect Collision
                    RaycastHit2D[] hits = Physics2D.CircleCastAll((Vector2)transform.position + collider.offset, collider.radius, direction, Vector3.Magnitude(newPos - transform.position), 1 << LayerMask.NameToLayer("Enemy"));
                    foreach (RaycastHit2D hit in hits)
                    {
                        hit.transform.SendMessage("Hit", direction, SendMessageOptions.DontRequireReceiver);
                    }
                }

                transform.position = newPos;
                // Lower sprites draw in front: y 0.5 gives order -50, and y -1 gives 100.
                spriteRenderer.sortingOrder = (int)(-transform.position.y * 100);
            }
            else
            {
                startTime = Time.time;
                State = HeroState.Idle;

                anim.SetBool("Attack", false);
            }

            float sqrMag = Vector3.SqrMagnitude(finalPosition - transform.position);
            // Within 0.1 units of finalPosition (0.01 squared), the dash switches to Recover and
            // stops dealing hits. This can happen early when clamping stops the hero at an edge.
            if (sqrMag <= 0.01f && State == HeroState.Attack)
            {
                State = HeroState.Recover;
            }
        }
    }

    private void Animate()
    {

    }

    private void Hit(Vector3 hitDirection)
    {
        // Hits during Attack are ignored, so the hero can only be killed while idle or recovering.
        if (State == HeroState.Idle || State == HeroState.Recover)
        {
            Die();

            PoolMaster.Spawn("FX", "Blood", transform.position, Quaternion.FromToRotation(Vector3.right, hitDirection) * Quaternion.AngleAxis(-5f, Vector3.forward));
            SoundManager.Instance.PlayFx("Sounds/Fx/HeroHit1", 1f, UnityEngine.Random.Range(0.8f, 1.5f));
        }
    }

    private void Die()
    {
        if (State != HeroState.Dead)
        {
            State = HeroState.Dead;

            if (anim)
            {
                anim.Play("Death");
            }

            // Slows time for the death. The delayed call ignores time scale, so one real second
            // passes before time is restored and the round ends.
            Time.timeScale = 0.2f;
            DOVirtual.DelayedCall(1f, () =>
            {
                Time.timeScale = 1f;
                FindObjectOfType<Game>().Over();
            }, true);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(startPosition, .1f);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(targetPosition, .3f);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(startPosition, targetPosition);
        Gizmos.DrawWireSphere(finalPosition, .1f);
    }
}
