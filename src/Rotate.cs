/*
 * Spins the object on each local Euler axis at rotateBy degrees per second, scaled by frame time,
 * so rotateBy.y = 90 makes a quarter turn each second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	////////////////////////////////////////////////////////////////
	public	Vector3		rotateBy;

	////////////////////////////////////////////////////////////////
	void Start ()
	{
	}

	////////////////////////////////////////////////////////////////
	void Update ()
	{
		Vector3		rotation = transform.localEulerAngles;

		rotation.x += rotateBy.x * Time.deltaTime;
		rotation.y += rotateBy.y * Time.deltaTime;
		rotation.z += rotateBy.z * Time.deltaTime;

		transform.localEulerAngles = rotation;
	}
}
