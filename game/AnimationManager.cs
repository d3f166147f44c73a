/*
 * Stores a start point, an end point and a direction flag passed to StartSpawn, and sets fetchData
 * to mark that they have been filled.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour {

	public bool fetchData;
	public Vector3 startPosition;
	public Vector3 endPosition;
	public bool toVehicle;

	void Awake () {
		// fetchData starts false on each Awake, so it only turns true once StartSpawn runs.
		fetchData = false;
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Each call overwrites the earlier values and leaves fetchData true.
	/// </summary>
	public void StartSpawn (Vector3 start, Vector3 end, bool stateOfToVehicle) {
		fetchData = true;
     		startPosition = new Vector3 (start.x, start.y, start.z);
      		endPosition = new Vector3 (end.x, end.y, end.z);
      		toVehicle = stateOfToVehicle;
	}
}
