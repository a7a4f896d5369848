/*
 * Passes tracker status changes to the GameController. Start registers this object with the
 * TrackableBehaviour on the same GameObject. A detected, tracked or extended-tracked status
 * reports the target as found. Any other status reports no targets only when no other
 * "Trackable"-tagged object is in one of those three states, so losing one target while another
 * stays visible is not reported.
 */
using UnityEngine;

public class MultiTrackableEventHandler : MonoBehaviour,
	ITrackableEventHandler
{
	////////////////////////////////////////////////////////////////
	public	GameController		controller;

	////////////////////////////////////////////////////////////////
	private TrackableBehaviour	mTrackableBehaviour;

	////////////////////////////////////////////////////////////////
	void Start()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();

		// If there is no TrackableBehaviour, nothing is registered and no status callbacks reach
		// this object.
		if ( mTrackableBehaviour )
		{
			mTrackableBehaviour.RegisterTrackableEventHandler( this );
		}
	}

	////////////////////////////////////////////////////////////////
	void Update ()
	{
	
	}

	////////////////////////////////////////////////////////////////
	//	Implementation of the ITrackableEventHandler function called
	//	when the tracking state changes
	////////////////////////////////////////////////////////////////
	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus)
	{
		if ( newStatus == TrackableBehaviour.Status.DETECTED ||
			 newStatus == TrackableBehaviour.Status.TRACKED ||
			 newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED )
		{
			OnTrackingFound();
		}
		else
		{
			OnTrackingLost();
		}
	}

	////////////////////////////////////////////////////////////////
	//	Callbacks
	////////////////////////////////////////////////////////////////
	void OnTrackingFound()
	{
		controller.NotifyTargetFound();
	}

	////////////////////////////////////////////////////////////////
	void OnTrackingLost()
	{
		bool	foundSomething = false;

		//	This allows us to smoothly move between targets as we track them
		GameObject[] trackables = GameObject.FindGameObjectsWithTag( "Trackable" );
		foreach ( GameObject trackable in trackables )
		{
			TrackableBehaviour	behaviour = trackable.GetComponent<TrackableBehaviour>();

			// This handler's own trackable is skipped, because its status is the one that just
			// changed.
			if ( behaviour && behaviour.GetInstanceID() != mTrackableBehaviour.GetInstanceID() )
			{
				TrackableBehaviour.Status	status = behaviour.CurrentStatus;
				if ( status == TrackableBehaviour.Status.DETECTED ||
					 status == TrackableBehaviour.Status.TRACKED ||
					 status == TrackableBehaviour.Status.EXTENDED_TRACKED )
				{
					foundSomething = true;
					// One visible target is enough, so scanning stops here.
					break;
				}
			}
		}

		if ( foundSomething )
		{
			return;
		}

		controller.NotifyNoTargets();
	}
}
