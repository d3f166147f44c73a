/*
 * Moves a plane shadow across the camera's view every so often. While idle it waits at a parking
 * position until frequency seconds have passed since the last flight ended. It then spawns about 4
 * to 5 units from the camera on one axis and flies level toward where the camera was. Once it is
 * more than 5 units from the camera on x or z, it parks again.
 */
using UnityEngine;

public class LAXPlaneShadow : MonoBehaviour {
	
	public Transform cameraTransform;
	public float frequency;
	public float speed;
	
	Transform thisTransform;
	float lastFlightTime;
	public bool flying;
	
	public Vector3 targetDirection;
	public Vector3 creationBounds;
	
	void Start () 
	{
		thisTransform = transform;
		thisTransform.position = new Vector3(25f, 2f, 0f);
		// Setting the time back by frequency lets the first flight start almost at once.
		lastFlightTime = Time.time - frequency;
		flying = false;
	}
	
	void FixedUpdate () 
	{
		if (flying == true)
		{
			// Check the bounds within which the plane will relocate
			thisTransform.LookAt(thisTransform.position + targetDirection);
			thisTransform.position = thisTransform.position + thisTransform.forward * Time.deltaTime * speed;
			Vector3 displacement = thisTransform.position - cameraTransform.position;
			
			// The limit matches the spawn square, so a plane flying toward the camera leaves it on
			// the far side.
			if (Mathf.Abs(displacement.x) > 5f || Mathf.Abs(displacement.z) > 5f)
			{
				flying = false;
				lastFlightTime = Time.time;
				
				thisTransform.position = new Vector3(25f, 2f, 0f);
			}
		}
		else
		{
			if (Time.time > lastFlightTime + frequency)
			{
				flying = true;
				
				// Create and place the plane somewhere where the camera can see it
				Vector3 position = cameraTransform.position;
				// One axis gets 4 to 5 units, which puts the spawn near the square's edge; the
				// other axis gets 0 to 5 units, with random signs on both.
				if (GetRandom() == 1)
				{
					position = position + new Vector3(GetRandom() * Random.Range(4f, 5f), 0f, GetRandom() * Random.Range(0f, 5f));
				}
				else
				{
					position = position + new Vector3(GetRandom() * Random.Range(0f, 5f), 0f, GetRandom() * Random.Range(4f, 5f));
				}
				
				thisTransform.position = position;
				thisTransform.position = new Vector3(thisTransform.position.x, 2f, thisTransform.position.z);
				
				targetDirection = cameraTransform.position - thisTransform.position;
				// Dropping the y part keeps the flight level at height 2.
				targetDirection = new Vector3(targetDirection.x, 0f, targetDirection.z);
			}
		}
	}
	
	/// <summary>
	/// Returns -1 or 1 with equal chance, used as a sign.
	/// </summary>
	int GetRandom()
	{
		int rand = Random.Range(0, 2);
		if (rand == 0)
			return -1;
		return 1;
	}
}
