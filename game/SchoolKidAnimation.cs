/*
 * Spawns a set number of school kid prefabs at a start point, one per kidSpawnInterval seconds,
 * each tweened toward an end point. Spawning begins once the child AnimationManager raises
 * fetchData, and after the last spawn the spawner destroys itself.
 */
using UnityEngine;

public class SchoolKidAnimation : MonoBehaviour {
	#region Variables
	public GameObject schoolKidPrefab;
	public float kidSpawnInterval;
	public int noOfKidsToSpawn;
	
	private bool spawn;
	private int kidsCount;
	
	private Vector3 startPosition;
	private Vector3 endPosition;
	
	private float lastSpawnTime;
	private GameObject spawnedKid;
	
	private AnimationManager animationManager;
	#endregion
	
	#region Initialisation
	void Start () {
		spawn = false;
		animationManager = gameObject.GetComponentInChildren<AnimationManager>();
		lastSpawnTime = 0;
		kidsCount = 0;
	}
	#endregion
	#region Update Loop
	void Update () {
		// Checked every frame, so the start and end positions are copied again for as long as
		// fetchData stays true.
		if(animationManager.fetchData) {
			spawn = true;
			startPosition = new Vector3(animationManager.startPosition.x, 
					animationManager.startPosition.y, animationManager.startPosition.z);
			endPosition = new Vector3(animationManager.endPosition.x, 
					animationManager.endPosition.y, animationManager.endPosition.z);
		}
		
		if(spawn) {			
			if(kidsCount < noOfKidsToSpawn) {
				// lastSpawnTime starts at 0, so the first kid appears once Time.time passes
				// kidSpawnInterval.
				if(Time.time > lastSpawnTime + kidSpawnInterval) {
					spawnedKid = Instantiate(schoolKidPrefab, 
						new Vector3(startPosition.x, startPosition.y, startPosition.z),
						Quaternion.identity) as GameObject;
					spawnedKid.GetComponentInChildren<TweenObject>().SetStartAndEndPositionsAndStartOff(startPosition, endPosition);
					lastSpawnTime = Time.time;
					kidsCount++;
				}
			} else {
				if(animationManager.toVehicle) {
					// The delay grows with the walk length: a distance of 3 gives 3 / 0.3 = 10
					// seconds.
					Destroy(gameObject, (Vector3.Distance(startPosition,endPosition)/(0.3f)));
				} else {
					Destroy(gameObject, 0.5f);
				}
			}
		}
	}
	#endregion
}
