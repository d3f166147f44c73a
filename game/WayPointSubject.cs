/*
 * Keeps the waypoint system disabled until this object's renderer first becomes visible.
 */
using UnityEngine;

public class WayPointSubject : MonoBehaviour {

	public WayPointSystem parentSystem;

	private void Start()
	{
		parentSystem.enabled = false;
	}

	private void OnBecameVisible()
	{
		parentSystem.enabled = true;
	}
	
}
