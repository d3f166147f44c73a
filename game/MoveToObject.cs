/*
 * Steers a rigidbody toward a target transform while probing ahead with two overlap spheres.
 * Update first runs the probes unless a post-hit wait is still active. A hit can stop the car,
 * extend the wait and sound a horn that is limited across all instances. Only when nothing blocks
 * does it rotate toward the target and accelerate. Instantiate resets the timers and speed for
 * each spawn.
 */
using UnityEngine;

public class MoveToObject : MonoBehaviour {
	
	public Transform objectToMoveTowards;
	public float speed;
	public float turnSpeed;
	public AudioSource horn;
	
	private float lastCollisionHitTime;
	private float turn;
	private float move;
	private Vector3 overLapSpherePosition;
	private Vector3 overLapSpherePosition2;
	private float runningSpeed;
	private bool noHit;
	private float vel;
	private float spawnTime;
	private Collider[] hits;
	private Vector3 lookDirection;
	private Transform thisTransform;
	private Vector3 targetVector;
	private int layerNumber;
	public float overlapSphereOffSet = .4f;
	public float overlapSphereRadius =.125f;
	private float collisionHitWaitTime = 1f;
	private float sqrMgt;
	private LayerMask layerMask;
	private Quaternion lookRotation;
	private Quaternion slerpRotation;
	
	
	/// <summary>
	/// Shared by all instances: counts horns currently playing, capped at 3 in Update and
	/// decremented when each clip ends.
	/// </summary>
	public static int hornCount;
	private float lastHonkTime;
	
	private void Start () {
		thisTransform = transform;
		// Bit mask of layers 9, 12 and 13 (2^9, 2^12, 2^13), the only layers the probes report.
		layerMask = 512+4096+8192;
		hornCount = 0;
		lastHonkTime = 0;
	}
	
	public void Instantiate () {
		collider.enabled = true;
		spawnTime = Time.time;
		// Placing the last hit one wait period in the past lets the first Update run the probes at
		// once.
		lastCollisionHitTime = -collisionHitWaitTime;
		overLapSpherePosition = new Vector3(0,0,0);
		runningSpeed = 0f;
	}
	
	void DecrementHornCount () {
		hornCount--;
	}
	
	private void Update () {
		// Hits push lastCollisionHitTime forward. For example, a layer 9 hit sets it to now+2, so
		// the next probe runs 3 s later.
		if (Time.time > lastCollisionHitTime + collisionHitWaitTime) {
			noHit = true;
			
			
			overLapSpherePosition = thisTransform.position + thisTransform.forward*overlapSphereOffSet;
			// The far sphere sits four radii further ahead. With the defaults 0.4 and 0.125 it is
			// centred 0.9 units forward instead of 0.4.
			overLapSpherePosition2 = thisTransform.position + thisTransform.forward*(overlapSphereOffSet+4*overlapSphereRadius);
			// Moving to layer 1, which is outside the mask, keeps the probes from finding this
			// car's own collider; the layer is set back to 12 after probing.
			gameObject.layer = 1;
			if (Physics.CheckSphere(overLapSpherePosition,overlapSphereRadius,layerMask)) {
				hits = Physics.OverlapSphere(overLapSpherePosition,overlapSphereRadius,layerMask);
				if (hits != null && hits.Length > 0) {
					noHit = false;
					for (int i = 0; i < hits.Length; i++) {
						layerNumber =hits[i].gameObject.layer;
						if (layerNumber == 9) { 
							lastCollisionHitTime = Time.time + 2;
							// Honks only if fewer than 3 horns are playing anywhere, 2 s have
							// passed since this car's jittered honk time, and the time scale is
							// above 0.5.
							if (hornCount < 3 && (Time.time > (lastHonkTime+2)) && (Time.timeScale > .5)) {
								lastHonkTime = Time.time+Random.Range(.1f,.9f);
								hornCount++;
								horn.Play();
								Invoke("DecrementHornCount",horn.clip.length);
							}
						}
						else if (layerNumber == 12) { //hit a car
							lastCollisionHitTime = Time.time;
						}	else if (layerNumber == 13) {
							// A lone layer 13 hit whose up axis points along this car's forward
							// still lets it drive; otherwise it waits 0.5 s.
							if (hits.Length == 1 && Vector3.Dot(transform.forward,hits[i].gameObject.transform.up) > 0) {
								noHit = true;
							}
							else {
								lastCollisionHitTime = Time.time-.5f;
							}
						}
					}
				}
			} else if (Physics.CheckSphere(overLapSpherePosition2,overlapSphereRadius,layerMask)) {
				hits = Physics.OverlapSphere(overLapSpherePosition2,overlapSphereRadius,layerMask);
				if (hits != null && hits.Length > 0) {
					for (int i = 0; i < hits.Length; i++) {
						layerNumber=hits[i].gameObject.layer;
						if (layerNumber == 9) { 
							noHit = false;
							lastCollisionHitTime = Time.time + 2;
							if (hornCount < 3 && (Time.time > (lastHonkTime+2)) && (Time.timeScale > .5)) {
								lastHonkTime = Time.time+Random.Range(.1f,.9f);
								hornCount++;
								horn.Play();
								Invoke("DecrementHornCount",horn.clip.length);
							}
						}
					}
				}
			}
			gameObject.layer = 12;
			if (noHit) { 
				targetVector = objectToMoveTowards.position-thisTransform.position;
				sqrMgt = Vector3.SqrMagnitude(targetVector); 
				// Steering starts one second after spawn and is skipped within 0.1 units of the
				// target (squared distance 0.01).
				if (Time.time >= spawnTime+1 && sqrMgt > .01f) {
					turn = turnSpeed*(Time.deltaTime);
					lookRotation = Quaternion.LookRotation(objectToMoveTowards.position-thisTransform.position);
					slerpRotation = Quaternion.Lerp(thisTransform.rotation, lookRotation, turn);
					rigidbody.MoveRotation(slerpRotation);
				}
				
				// Eases toward the set speed over about 0.2 s, restarting from zero after every
				// stop.
				runningSpeed = Mathf.SmoothDamp(runningSpeed,speed,ref vel,.2f);
				rigidbody.MovePosition(thisTransform.forward*runningSpeed*Time.deltaTime + thisTransform.position);
			} else {
				runningSpeed = 0;
			}
		}
		
		// For the first second after spawn the car turns three times faster, even while stopped,
		// but only when both the x and z offsets exceed 0.01.
		if (Time.time < spawnTime + 1) {
			turn = turnSpeed*3*(Time.deltaTime);
			lookDirection = objectToMoveTowards.position-thisTransform.position;
			if (Mathf.Abs(lookDirection.x) > .01f && Mathf.Abs(lookDirection.z) > .01f) {
				lookRotation = Quaternion.LookRotation(lookDirection);
				slerpRotation = Quaternion.Lerp(thisTransform.rotation, lookRotation, turn);
				rigidbody.MoveRotation(slerpRotation);
			}
		}
	}
	
	//for debugging: a sphere will appear at the collision spot
	private void OnDrawGizmos () {
		Gizmos.DrawWireSphere(overLapSpherePosition,overlapSphereRadius);
	}
}
