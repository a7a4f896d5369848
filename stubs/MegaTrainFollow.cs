// Stand-in for MegaTrainFollow from a paid asset pack: a straight track along local z stands for the spline.
using UnityEngine;

public class MegaTrainFollow : MonoBehaviour
{
	public float speed;

	void Update()
	{
		var position = transform.localPosition;
		position.z += speed * Time.deltaTime;
		transform.localPosition = position;
	}
}
