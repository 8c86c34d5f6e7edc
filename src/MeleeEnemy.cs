/*
 * An enemy that warms up, then waits until the hero is within viewRange and holds still for
 * aimTime. It then dashes a fixed distance toward where the hero stood, hitting the hero along the
 * way, and rests for recoverTime before watching again. startTime is reset on every transition, so
 * it always measures time spent in the current state.
 */
using UnityEngine;
using DG.Tweening;

public class MeleeEnemy : Enemy
{
	public bool Rotate;
	public float viewRange = 10;
	public float warmupTime = 1;
	public float aimTime = 1;
	public float recoverTime = 1;
	public float distance = 4;
	public float speed = 5;
	public Ease ease = Ease.OutQuint;

	private float startTime;
	private Vector3 startPosition, targetPosition, direction;
		
	private void OnEnable () 
	{
		// Unity calls only this method, so the base reset of physics, sorting and State must be
		// called here by hand.
		base.OnEnable();
		startTime = Time.time;
		targetPosition = startPosition = transform.position;
		if (anim)
		{
			// Picks -1 or 1 at random, so a fresh enemy faces either left or right.
			anim.SetFloat("DirectionX", Random.Range(0, 2) * 2 - 1);
			anim.SetFloat("DirectionY", 0);
		}
	}

	protected override void Warmup ()
	{
		if (Time.time >= startTime + warmupTime)
		{
			startTime = Time.time;
			State = EnemyState.Idle;
		}
	}

	protected override void Idle ()
	{
		// Compares squared distances to avoid a square root; with viewRange 10, the hero must be
		// no more than 100 squared units away.
		if ((target.position - transform.position).sqrMagnitude <= viewRange * viewRange)
		{
			direction = Vector3.Normalize(target.position - transform.position);
			if (anim)
			{
				// Only the dominant axis gets a sign and the other is 0, so the animator gets one
				// of four facings. On an exact diagonal, both values are 0.
				anim.SetFloat("DirectionX", Mathf.Abs(direction.x) > Mathf.Abs(direction.y) ? Mathf.Sign(direction.x) : 0);
				anim.SetFloat("DirectionY", Mathf.Abs(direction.y) > Mathf.Abs(direction.x) ? Mathf.Sign(direction.y) : 0);
				anim.SetTrigger("Aim");
			}
			startTime = Time.time;
			State = EnemyState.Aim;
		}
	}

	protected override void Aim ()
	{
		if (Time.time >= startTime + aimTime)
		{
			startPosition = transform.position;
			targetPosition = target.position;
			direction = Vector3.Normalize(targetPosition - startPosition);
			// The hero's position only sets the direction; with distance 4, the dash always covers
			// 4 units, whether the hero is near or far.
			targetPosition = startPosition + direction * distance;
			if (Rotate)
			{
				transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
			}

			if (anim)
			{
				anim.SetFloat("DirectionX", Mathf.Abs(direction.x) > Mathf.Abs(direction.y) ? Mathf.Sign(direction.x) : 0);
				anim.SetFloat("DirectionY", Mathf.Abs(direction.y) > Mathf.Abs(direction.x) ? Mathf.Sign(direction.y) : 0);
				anim.SetTrigger("Attack");
			}

			startTime = Time.time;
			State = EnemyState.Attack;

			PoolMaster.Spawn("FX", "Cloud", transform.position + new Vector3(0, -0.25f));
			SoundManager.Instance.PlayFx("Sounds/Fx/EnemyAttack1", Random.Range(0.25f, 0.5f), Random.Range(0.9f, 1.5f));
		}
	}

	protected override void Attack ()
	{
		// Progress runs from 0 to 1 over distance / speed seconds, which is 4 / 5 = 0.8 s with the
		// default values.
		var progress = (Time.time - startTime) / (distance / speed);
        if (progress <= 1)
        {
			// The eased progress picks a point on the straight line, and that point is then
			// clamped into the playground.
			var position = GlobalData.ClampToPlayground(Vector3.Lerp(startPosition, targetPosition, DOVirtual.EasedValue(0, 1, progress, ease)));
			// Sweeping the collider from its current position to the new one catches the hero even
			// when a fast step would jump past. Only the Hero layer is tested.
			foreach (var hit in Physics2D.CircleCastAll(transform.position + (Vector3)collider.offset, collider.radius, direction, Vector3.Magnitude(position - transform.position), 1 << LayerMask.NameToLayer("Hero")))
			{
				hit.transform.SendMessage("Hit", direction, SendMessageOptions.DontRequireReceiver);
			}
			transform.position = position;
			spriteRenderer.sortingOrder = (int)(-transform.position.y * 100);
        }
        else
        {
			if (anim)
			{
				anim.SetTrigger("Recover");
			}
			startTime = Time.time;
			State = EnemyState.Recover;
		}
    }

	protected override void Recover ()
	{
		if (Time.time >= startTime + recoverTime)
		{
			startTime = Time.time;
			State = EnemyState.Idle;
		}
	}

	private void OnDrawGizmos()
	{
		// Shows the view range in the editor, only while the enemy is alive.
		if (State != EnemyState.Dead)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(transform.position, viewRange);
		}
	}
}
