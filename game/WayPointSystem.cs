/*
 * Moves each subject forward at a fixed speed and turns it toward its own current waypoint; all
 * subjects share one waypoint list. When a subject comes within wayPointChangeDistance, it targets
 * the next waypoint. Past the end it restarts at index 0, and with pingPong the shared list is
 * reversed first.
 */
using UnityEngine;

public class WayPointSystem : MonoBehaviour {

	public Transform[] wayPointSubjects; 
	public Transform[] wayPoints; 

	public float subjectMovementSpeed;
	public float subjectTurnSpeed;
	public float wayPointChangeDistance;
	public bool pingPong;
	
	private Transform[] currentWayPoint;
	private int[] currentWayPointNumber; 
	private float sqrWayPointChangeDistance;

	private Vector3 lookDirection;
	private Transform tempTransform;

	private void Start()
	{				
		currentWayPointNumber = new int[wayPointSubjects.Length]; 
		currentWayPoint = new Transform[wayPointSubjects.Length]; 

		for (int i = 0; i < wayPointSubjects.Length; i++)
		{
			currentWayPointNumber[i] = 0; 
			currentWayPoint[i] = wayPoints[currentWayPointNumber[i]];
		}
		
		// Squared once so that Update can compare squared distances without taking a square root.
		sqrWayPointChangeDistance = wayPointChangeDistance * wayPointChangeDistance;
    }

	private void Update () 
	{
		for (int i = 0; i < wayPointSubjects.Length; i++)
		{
			Transform tr = wayPointSubjects[i];
			if (Vector3.SqrMagnitude(tr.position - currentWayPoint[i].position) < sqrWayPointChangeDistance)
			{
				currentWayPointNumber[i]++;
				if (currentWayPointNumber[i] >= wayPoints.Length)
				{
					currentWayPointNumber[i] = 0;
					if (pingPong)
					{
						// Reversing the shared array changes every subject's later lookups. With A
						// B C D, reaching D wraps the index to 0 and the list becomes D C B A, so
						// the target is D again. On the next frame, still in range, the subject
						// moves on to C.
						for (int j = 0; j < wayPoints.Length / 2; j++)
						{
							tempTransform = wayPoints[j];
							wayPoints[j] = wayPoints[wayPoints.Length - j - 1];
							wayPoints[wayPoints.Length - j - 1] = tempTransform;
						}
					}
				}
				currentWayPoint[i] = wayPoints[currentWayPointNumber[i]];
			}
			// Subjects always move along their current facing; they close in on a waypoint only as
			// the Lerp rotation turns them toward it.
			tr.position += tr.forward * subjectMovementSpeed * Time.deltaTime;
			lookDirection = currentWayPoint[i].position - tr.position;
			tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.LookRotation(lookDirection), subjectTurnSpeed * Time.deltaTime);
		}
	}
	
	private void OnDrawGizmos()
	{
		for (int i = 0; i < wayPoints.Length; i++)
		{
			Gizmos.DrawWireSphere(wayPoints[i].transform.position, wayPointChangeDistance);
		}  
	}
}
