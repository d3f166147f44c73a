/*
 * Decides whether the player vehicle is parked in this spot. The spot stays hidden, with its
 * collider off, until ToggleParkingSpot(true) is called. Trigger callbacks then track which of
 * four points named PP1 to PP4 on layer 9 are inside it. Each frame Update counts them and sets
 * parked once at least three are inside and the vehicle found by the PlayerVehicle tag is slower
 * than maximumParkingSpeed.
 */
using UnityEngine;

public class ParkingSpot : MonoBehaviour {
	#region Variables
	public bool parked;
	private bool parkingSpotActive;
	/// <summary>
	/// Index i holds the state of the point named PP(i+1); Start and deactivation reset all four to
	/// false.
	/// </summary>
	private bool[] parkedPointsStates;
	
	private float maximumParkingSpeed = 0.0001f;
	private bool playerVehicleVelocityWithinLimit;
	
	private PlayerVehicle playerVehicle;
	private int count;
	private int i;
	private MeshRenderer[] meshes;
	#endregion
	
	#region Initialisation
	void Awake() {
		parkingSpotActive = false;
		playerVehicleVelocityWithinLimit = false;
		
		MeshRenderer[] meshes = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mesh in meshes) {
			mesh.enabled = false;
		}
		
		if(gameObject.collider != null) {
			gameObject.collider.enabled = false;
		}
	}
	
	void Start () {
		parked = false;
		
		parkedPointsStates = new bool[4];
		parkedPointsStates[0] = false;
		parkedPointsStates[1] = false;
		parkedPointsStates[2] = false;
		parkedPointsStates[3] = false;
	}
	#endregion
	#region UpdateLoop
	// Update is called once per frame
	void Update () {
		if(parkingSpotActive) {
			count = 0;
			if(playerVehicle == null) {
				// Looked up once, on the first active frame, then cached for later frames.
				playerVehicle = GameObject.FindWithTag("PlayerVehicle").GetComponent<PlayerVehicle>();
			}
			
			for(i = 0 ; i < 4 ; i++) {
				count = (parkedPointsStates[i] == true) ? count+1 : count ;
			}
			
			// Three of four points is enough, e.g. PP1, PP2 and PP4 inside counts as parked if the
			// vehicle is slow enough.
			if(count >= 3) {
				if(playerVehicle.ReturnVehicleSpeed() < maximumParkingSpeed) {
					playerVehicleVelocityWithinLimit = true;
				} else {
					playerVehicleVelocityWithinLimit = false;
				}
				// A too-high speed only leaves parked unchanged, so once set it stays true while
				// three points remain inside.
				if(playerVehicleVelocityWithinLimit) {
					parked = true;
				}
			} else {
				parked = false;
			}
		}
	}
	#endregion
	#region Methods
	public void ToggleParkingSpot(bool state) {
		parkingSpotActive = state;
		
		meshes = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mesh in meshes) {
			mesh.enabled = state;
		}
		
		if(gameObject.collider != null) {
			gameObject.collider.enabled = state;
		}
		
		// Clearing the flags on deactivation means a later activation starts with no points
		// counted.
		if(!state) {
			parkedPointsStates = new bool[4];
			parkedPointsStates[0] = false;
			parkedPointsStates[1] = false;
			parkedPointsStates[2] = false;
			parkedPointsStates[3] = false;
		}
	}
	#endregion
	#region Trigger Methods
	void OnTriggerEnter(Collider col) {
		if(col.gameObject.layer == 9) {
			for(i = 1 ; i <= 4 ; i++) {
				if(col.gameObject.name.Equals("PP" + i.ToString())) {
					parkedPointsStates[i-1] = true;
				}
			}
		}
	}
	
	void OnTriggerExit(Collider col) {
		if(col.gameObject.layer == 9) {
			for(i = 1 ; i <= 4 ; i++) {
				if(col.gameObject.name.Equals("PP" + i.ToString())) {
					parkedPointsStates[i-1] = false;
				}
			}
		}
	}
	#endregion
}
