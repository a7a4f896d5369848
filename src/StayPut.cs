/*
 * Undoes the parent's motion each frame, so this object keeps its starting local position and Y
 * angle in world space.
 */
using UnityEngine;

public class StayPut : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	public	Vector3		startingPosition;
	public	float		startingAngle;
	public	Transform	parentTransform;
	public	Vector3		worldPosition;
	public	Vector3		delta;
	public	float		deltaAngle;

	////////////////////////////////////////////////////////////////
	void Awake()
	{
		startingPosition = transform.localPosition;
		startingAngle = transform.localRotation.eulerAngles.y;

		parentTransform = transform.parent;
	}

	////////////////////////////////////////////////////////////////
	void Update ()
	{
		// The parent is reset first so this frame's offsets are not stacked on last frame's.
		parentTransform.position = new Vector3( 0, 0, 0 );
		parentTransform.rotation = Quaternion.identity;

		Vector3		localPosition = transform.localPosition;

		delta = startingPosition - localPosition;
		// With a start of (0,0,1) and a local position of (0,0,3), the parent moves to (0,0,-2)
		// and the child ends up at (0,0,1).
		parentTransform.position = delta;

		float		localAngle = transform.localRotation.eulerAngles.y;

		deltaAngle = startingAngle - localAngle;
		parentTransform.RotateAround( transform.position, Vector3.up, deltaAngle );
	}
}
