/*
 * Runs the main menu. Awake makes sure a Global object exists by instantiating a prefab when none
 * is found, and it runs before Start, which reads Global.instance to set both volumes and start
 * the main theme. The button handlers play the button sound, then load the "Game" scene, open a
 * help or info panel, or open a web page. At most one panel is open at a time: activeModal holds
 * it, and the shade is shown and hidden together with it.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	public	GameObject		modalShade;
	public	GameObject		modalInfo;
	public	GameObject		modalHelp;
	public	Object			globalPrefab;

	////////////////////////////////////////////////////////////////
	GameObject				activeModal = null;

	////////////////////////////////////////////////////////////////
	void Awake()
	{
		// Creation is skipped whenever any live object already carries the Global tag.
		if ( !globalExists() )
		{
			createGlobal();
		}
	}

	////////////////////////////////////////////////////////////////
	void Start()
	{
		// The shade starts hidden and is only shown while a panel is open.
		modalShade.SetActive( false );
		Global.instance.FXVolume = 0.7f;
		Global.instance.BGVolume = 0.5f;
		Global.instance.SetMusicTrack( Global.MusicTrack.MainTheme );
	}

	////////////////////////////////////////////////////////////////
	void Update ()
	{
	}

	////////////////////////////////////////////////////////////////
	public void StartGame()
	{
		Global.instance.PlayButtonSound();
		Application.LoadLevel( "Game" );
	}

	////////////////////////////////////////////////////////////////
	public void ShowHelp()
	{
		Global.instance.PlayButtonSound();
		ShowModal( modalHelp );
	}

	////////////////////////////////////////////////////////////////
	public void ShowInfo()
	{
		Global.instance.PlayButtonSound();
		ShowModal( modalInfo );
	}

	////////////////////////////////////////////////////////////////
	public void HideModal()
	{
		// With no panel open, nothing happens and no button sound plays.
		if ( activeModal == null )
		{
			return;
		}

		Global.instance.PlayButtonSound();

		modalShade.SetActive( false );
		activeModal.SetActive( false );
		activeModal = null;
	}

	////////////////////////////////////////////////////////////////
	public void VisitEvvorio()
	{
		Application.OpenURL( "http://studio.example" );
	}

	////////////////////////////////////////////////////////////////
	public void VisitVuforia()
	{
		Application.OpenURL( "https://www.qualcomm.com/products/vuforia" );
	}

	////////////////////////////////////////////////////////////////
	public void PrintTarget()
	{
		Application.OpenURL( "http://holiday.studio.example/target.pdf" );
	}

	////////////////////////////////////////////////////////////////
	void ShowModal( GameObject modal )
	{
		// A request for a second panel is ignored while one is open, so HideModal must run before
		// another panel can be shown.
		if ( activeModal != null )
		{
			return;
		}

		modalShade.SetActive( true );
		modal.SetActive( true );
		activeModal = modal;
	}

	////////////////////////////////////////////////////////////////
	bool globalExists()
	{
		return ( GameObject.FindGameObjectWithTag( "Global" ) != null );
	}

	////////////////////////////////////////////////////////////////
	void createGlobal()
	{
		// If no prefab is assigned, nothing is created.
		if ( globalPrefab != null )
		{
			Instantiate( globalPrefab );
		}
	}
}
