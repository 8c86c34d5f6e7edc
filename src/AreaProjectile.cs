/*
 * A pooled area hazard. SetUp only places it and plays a sound with random volume and pitch. Every
 * collider touching its trigger gets a Hit message whose direction points from the hazard's centre
 * to that object.
 */
using UnityEngine;

public class AreaProjectile : MonoBehaviour, IProjectile
{
    public void SetUp(Vector3 position, Vector3 direction)
    {
        transform.position = position;
        SoundManager.Instance.PlayFx("Sounds/Fx/EnemyAttack3", Random.Range(0.25f, 0.5f), Random.Range(0.9f, 1.5f));
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        var direction = collision.transform.position - transform.position;
        // This runs on every physics step while the colliders overlap, so receivers get Hit
        // repeatedly. DontRequireReceiver lets objects without a Hit method be ignored.
        collision.transform.SendMessage("Hit", direction, SendMessageOptions.DontRequireReceiver);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        var direction = collision.transform.position - transform.position;
        collision.transform.SendMessage("Hit", direction, SendMessageOptions.DontRequireReceiver);
    }

    public void Despawn()
    {
        PoolMaster.Despawn(gameObject);
    }
}
