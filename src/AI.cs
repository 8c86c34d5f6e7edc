/*
 * Plays the hero automatically. Each frame of play while the hero is idle, it scans every Enemy in
 * the scene, picks the nearest one that is not dead and calls Hero.Attack toward its position.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
    private Hero hero;

    void Start()
    {
        hero = GetComponent<Hero>();
    }

    void Update()
    {
        if (GameData.State == GameState.Play && hero.State == HeroState.Idle)
        {
            Enemy[] enemies = FindObjectsOfType<Enemy>();
            Transform closest = null;
            float closestSqrDistance = 0f;

            foreach (Enemy enemy in enemies)
            {
                if (enemy.State != EnemyState.Dead)
                {
                    // Squared distance keeps the same ordering as true distance without taking a
                    // square root.
                    float sqrDist = Vector3.SqrMagnitude(enemy.transform.position - transform.position);
                    if (closest == null || sqrDist < closestSqrDistance)
                    {
                        closest = enemy.transform;
                        closestSqrDistance = sqrDist;
                    }
                }
            }

            if (closest)
            {
                hero.Attack(closest.position);
            }
        }
    }
}
