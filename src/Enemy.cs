/*
 * Base for enemies driven by a per-frame state machine: subclasses supply one method per state and
 * set State to move on. This class caches child components, keeps sprite depth in step with
 * height, and handles death when a Hit message arrives. Each time a pooled enemy is enabled,
 * OnEnable turns physics back on and restarts it at Warmup.
 */
using UnityEngine;

public abstract class Enemy : MonoBehaviour
{
	public EnemyState State { get; protected set; }

    protected CircleCollider2D collider;
	protected SpriteRenderer spriteRenderer;
    protected Animator anim;
    protected Transform target;

	protected abstract void Warmup();
	protected abstract void Idle();
	protected abstract void Aim();
	protected abstract void Attack();
	protected abstract void Recover();

    protected void Awake()
    {
        collider = GetComponentInChildren<CircleCollider2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();
    }

    protected void Start ()
    {
        target = GameData.Hero.transform;
		spriteRenderer.sortingLayerName = "Characters";
		// Lower objects draw in front: a y of 1.5 gives order -150, and a y of -2 gives 200.
		spriteRenderer.sortingOrder = (int)(-transform.position.y * 100);
	}
	
	protected void OnEnable()
	{
		GetComponent<Rigidbody2D>().simulated = true;
		spriteRenderer.sortingLayerName = "Characters";
		spriteRenderer.sortingOrder = (int)(-transform.position.y * 100);
		State = EnemyState.Warmup;
	}

	protected void OnDisable()
	{
		spriteRenderer.color = Color.white;
	}

	private void Update ()
	{
        // All enemies stay frozen while GameData.State holds the enum's default value.
        if (GameData.State != default(GameState))
		{
			// Dead has no case here, so a killed enemy stops running any state logic.
			switch (State)
			{
				case EnemyState.Warmup:
					Warmup();
					break;
				case EnemyState.Idle:
					Idle();
					break;
				case EnemyState.Aim:
					Aim();
					break;
				case EnemyState.Attack:
					Attack();
					break;
				case EnemyState.Recover:
					Recover();
					break;
			}
		}
	}

	/// <summary>
	/// Reached by name through SendMessage from projectiles and melee dashes; the hit direction
	/// only sets how the blood effect is rotated.
	/// </summary>
	private void Hit(Vector3 hitDirection)
	{
		State = EnemyState.Dead;
		// Turning simulation off takes the body and its colliders out of physics, so the corpse no
		// longer collides with anything.
		GetComponent<Rigidbody2D>().simulated = false;
        GameData.KillCount++;
        GameData.EnemyCount--;

		spriteRenderer.sortingLayerName = "Graveyard";
		if (GetComponentInChildren<TrailRenderer>())
		{
			GetComponentInChildren<TrailRenderer>().Clear();
		}
		if (GetComponentInChildren<ParticleSystem>())
		{
			GetComponentInChildren<ParticleSystem>().Stop();
		}
		if (anim)
		{
			anim.SetTrigger("Hit");
		}

		PoolMaster.Spawn("FX", "Slash", transform.position);
		// The blood effect is turned to face along the hit direction, then rotated a further -5
		// degrees about the view axis.
		PoolMaster.Spawn("FX", "RainbowBlood", transform.position, 
			Quaternion.FromToRotation(Vector3.right, hitDirection) * Quaternion.AngleAxis(-5, Vector3.forward));

		// Integer Random.Range excludes its maximum, so one of the sounds numbered 1 to 4 is
		// chosen.
		SoundManager.Instance.PlayFx("Sounds/Fx/EnemyHit" + Random.Range(1, 5), 
			Random.Range(0.5f, 0.75f), Random.Range(0.75f, 1.5f));
	}
}		
