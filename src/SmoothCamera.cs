/*
 * Moves this object toward a point fixed in the target's local space
 * (target.TransformPoint(followOffset)) and turns it to face a second such point (lookAtOffset),
 * each part switched on by its own flag. Start calls Initialize, which snaps straight to both
 * points and clears the smoothing velocities. LateUpdate then eases position and look point toward
 * their targets with SmoothDamp or Lerp. The look point is kept in currentLookAtPosition between
 * frames, so it is smoothed on its own path rather than derived from the current rotation.
 */
using UnityEngine;

[System.Serializable]
public class SmoothCamera : MonoBehaviour 
{
	public Transform target;

	public bool followEnabled;
	public bool smoothFollowEnabled;
	public SmoothType smoothFollowType;
	public float smoothFollowTime;
	public Vector3 followOffset = Vector3.zero;

	public bool lookAtEnabled;
	public bool smoothLookAtEnabled;
	public SmoothType smoothLookAtType;
	public float smoothLookAtTime;
	public Vector3 lookAtOffset = Vector3.zero;

	Vector3 followVelocity = Vector3.zero;
	Vector3 lookAtVelocity = Vector3.zero;
	/// <summary>
	/// Smoothed look point carried from frame to frame; the look-at smoothing starts from here each
	/// frame, and Initialize seeds it.
	/// </summary>
	Vector3 currentLookAtPosition = Vector3.zero;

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
			// SmoothDamp keeps its speed in these fields, so zeroing them stops motion from a
			// previous target carrying over after a snap.
			followVelocity = Vector3.zero;
			lookAtVelocity = Vector3.zero;

			if (followEnabled) 
			{
				transform.position = target.TransformPoint(followOffset);
			}
			if (lookAtEnabled) 
			{
				currentLookAtPosition = target.TransformPoint(lookAtOffset);
				transform.LookAt(currentLookAtPosition);
			}
		}
	}

	// LateUpdate is called every frame, if the MonoBehaviour is enabled.
	void LateUpdate() 
	{
		if (target)
		{
			if (followEnabled) 
			{
				// The position of the target.
				Vector3 targetPosition = target.TransformPoint (followOffset);

				if (smoothFollowEnabled) 
				{
					if (smoothFollowType == SmoothType.SmoothDamp) 
					{
						// Uses smoothFollowTime as the approximate time to reach the target, with
						// followVelocity updated by reference, so the field must persist across
						// frames.
						targetPosition = Vector3.SmoothDamp (transform.position, targetPosition, ref followVelocity, smoothFollowTime);
					}
					else if (smoothFollowType == SmoothType.Lerp)
					{
						// The blend factor is Time.deltaTime / smoothFollowTime; for a time of 0.5
						// and a 0.02 s frame it is 0.04, closing 4% of the remaining gap each
						// frame. Lerp clamps the factor to 1, so a frame longer than the smooth
						// time snaps.
						targetPosition = Vector3.Lerp(transform.position, targetPosition, (1 / smoothFollowTime) * Time.deltaTime);
					}
				}

				transform.position = targetPosition;
			}

			if (lookAtEnabled) 
			{
				// Look to a position in front of the target
				Vector3 lookAtPosition = target.TransformPoint(lookAtOffset);

				// Smooth out the look at position
				if (smoothLookAtEnabled) 
				{
					if (smoothLookAtType == SmoothType.SmoothDamp)
					{
						lookAtPosition = Vector3.SmoothDamp(currentLookAtPosition, lookAtPosition, ref lookAtVelocity, smoothLookAtTime);
					}
					else if (smoothLookAtType == SmoothType.Lerp) 
					{
						lookAtPosition = Vector3.Lerp(currentLookAtPosition, lookAtPosition, (1 / smoothLookAtTime) * Time.deltaTime);
					}
				}

				// Update position
				currentLookAtPosition = lookAtPosition;
				
				// Look at it
				transform.LookAt (currentLookAtPosition);
			}				 
		}			
	}

	void OnDrawGizmos()
	{
		// Editor markers: blue cube at the follow point (or at the target when following is off),
		// green cube at the look point, red lines linking each offset point to the target.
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

			if (lookAtEnabled)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawWireCube(target.TransformPoint(lookAtOffset), Vector3.one);
				Gizmos.DrawLine(transform.position, target.TransformPoint(lookAtOffset));
				Gizmos.color = Color.red;
				Gizmos.DrawLine(target.TransformPoint(lookAtOffset), target.position);
			}
		}
	}
}
