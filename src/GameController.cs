using UnityEngine;

public class GameController : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	public	GameObject		prompt;
	public	GameObject		controls;

	////////////////////////////////////////////////////////////////
	void Start()
	{
		// Nothing is tracked yet, so the player is asked to point the camera at the target.
		NotifyNoTargets();
	}

	////////////////////////////////////////////////////////////////
	public void NotifyTargetFound()
	{
		prompt.SetActive( false );
		controls.SetActive( true );
	}

	////////////////////////////////////////////////////////////////
	public void NotifyNoTargets()
	{
		prompt.SetActive( true );
		controls.SetActive( false );
	}
}
