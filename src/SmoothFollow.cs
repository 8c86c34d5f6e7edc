/*
 * Moves this object toward a point in the target's local space like SmoothCamera's follow, but
 * without rotation and with one flag per axis. Initialize snaps to the point at Start; LateUpdate
 * eases toward it with SmoothDamp or Lerp. On each frame, and during the snap, any axis whose flag
 * is off is overwritten with the object's current coordinate, so that axis never moves.
 */
using UnityEngine;

[System.Serializable]
public class SmoothFollow : MonoBehaviour 
{
	public Transform target;

	public bool followEnabled;
	public bool followXEnabled;
	public bool followYEnabled;
	public bool followZEnabled;
	public bool smoothFollowEnabled;
	public SmoothType smoothFollowType;
	public float smoothFollowTime;
	public Vector3 followOffset = Vector3.zero;

	Vector3 followVelocity = Vector3.zero;

	public enum SmoothType
	{
		SmoothDamp,
		Lerp
	}

	void Start () 
	{
		Initialize();
	} 

	public void Initialize()
	{
		if (target)
		{
			followVelocity = Vector3.zero;

			if (followEnabled) 
			{
				Vector3 targetPosition = target.TransformPoint(followOffset);

				// Masking before the snap means, for example, that with only Y enabled the object
				// jumps to the offset height and keeps its X and Z.
				if (!followXEnabled)
				{
					targetPosition.x = transform.position.x;
				}
				if (!followYEnabled)
				{
					targetPosition.y = transform.position.y;
				}
				if (!followZEnabled)
				{
					targetPosition.z = transform.position.z;
				}

				transform.position = targetPosition;
			}
		}
	}

	// LateUpdate is called every frame, if the MonoBehaviour is enabled.
	void LateUpdate() 
	{
		if (target && followEnabled)
		{
			Vector3 targetPosition = target.TransformPoint (followOffset);
			
			if (smoothFollowEnabled) 
			{
				if (smoothFollowType == SmoothType.SmoothDamp) 
				{
					targetPosition = Vector3.SmoothDamp (transform.position, targetPosition, ref followVelocity, smoothFollowTime);
				}
				else if (smoothFollowType == SmoothType.Lerp)
				{
					// Factor is Time.deltaTime / smoothFollowTime, clamped to 1 by Lerp.
					targetPosition = Vector3.Lerp(transform.position, targetPosition, (1 / smoothFollowTime) * Time.deltaTime);
				}
			}

			// Masking comes after smoothing, so a disabled axis discards the smoothed value: with
			// x at 0, target x at 10 and a factor of 0.1, x would become 1 but stays 0.
			if (!followXEnabled)
			{
				targetPosition.x = transform.position.x;
			}
			if (!followYEnabled)
			{
				targetPosition.y = transform.position.y;
			}
			if (!followZEnabled)
			{
				targetPosition.z = transform.position.z;
			}
			
			transform.position = targetPosition;
		}			
	}

	void OnDrawGizmos()
	{
		if (target && enabled)
		{
			if (followEnabled)
			{
				Gizmos.color = Color.blue;
				Gizmos.DrawWireCube(target.TransformPoint(followOffset), Vector3.one);
				Gizmos.DrawLine(transform.position, target.TransformPoint(followOffset));
				Gizmos.color = Color.red;
				Gizmos.DrawLine(target.TransformPoint(followOffset), target.position);
			}
			else
			{
				Gizmos.color = Color.blue;
				Gizmos.DrawWireCube(target.position, Vector3.one);
				Gizmos.DrawLine(transform.position, target.position);
			}
		}
	}
}
