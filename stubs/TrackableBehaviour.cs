// Stand-in for the AR tracker's target: the host plays the camera and reports each target's status.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

	List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
	public Status CurrentStatus { get; private set; }

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

	public void SetStatus(Status status)
	{
		var previous = CurrentStatus;
		CurrentStatus = status;
		foreach (var handler in handlers) handler.OnTrackableStateChanged(previous, status);
	}
}
