/*
 * A pooled beam that is rotated to face the direction it was set up with. It sends that same
 * direction with Hit to everything in its trigger, both on entry and on every physics step after.
 */
using UnityEngine;

public class LaserProjectile : MonoBehaviour, IProjectile
{
	private Vector3 direction;

	public void SetUp(Vector3 position, Vector3 direction)
	{
		this.direction = direction;
		transform.position = position;
		// Atan2 gives the direction's angle from the x axis; a direction of (0,1) gives 90
		// degrees, which turns the beam to point up.
		transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
		SoundManager.Instance.PlayFx("Sounds/Fx/EnemyAttack4", Random.Range(0.25f, 0.5f), Random.Range(0.9f, 1.5f));
	}

	public void OnTriggerStay2D(Collider2D collision)
	{
		collision.transform.SendMessage("Hit", direction, SendMessageOptions.DontRequireReceiver);
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		collision.transform.SendMessage("Hit", direction, SendMessageOptions.DontRequireReceiver);
	}

	public void Despawn()
	{
		PoolMaster.Despawn(gameObject);
	}
}
