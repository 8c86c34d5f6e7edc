/*
 * What an enemy needs of a pooled projectile: placing it, aimed along a direction.
 */
using UnityEngine;

public interface IProjectile
{
    void SetUp(Vector3 position, Vector3 direction);
}
