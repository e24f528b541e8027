/*
 * Each frame, moves this object to keep the offset from the target that it had at start.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public GameObject followTarget;

	private Vector3 offset;

	private void Start()
	{
		offset = transform.position - followTarget.transform.position;
	}

	/// <summary>
	/// Runs after Update, so it follows the target's position for the current frame.
	/// </summary>
	private void LateUpdate()
	{
		transform.position = followTarget.transform.position + offset;
	}
}
