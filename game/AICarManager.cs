using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a fixed pool of AI cars near the player. Far cars are parked and reused, and new ones are
/// placed on road nodes in a ring around the player.
/// </summary>
public class AICarManager : MonoBehaviour 
{
	//global variables
	public GameObject[] aiCar;
	public int aiCarCount = 25;
	public PathFollow[] aiCarPathFollows;
	public MoveToObject[] aiCarMoveToObjects;

	public GameObject[] aiPath; //array of path objects to drive.
	public GameObject[] nextPaths; //used with pathfollow to set next direction of the AI.

	private LayerMask layerMask;

	private Vector3 playerLocation;
	private Vector3 lastAICarGenPlayerLocation;
	private float lastAICarGenTime;

	private List<GameObject> outerRingNodes;
	private List<GameObject> innerRingNodes;

	//cost saving at start of every update.
	private Collider[] outerHits;
	private Collider[] innerHits;
	private Collider randomHit;
	private Collider tempHit;
	private Vector3 displacement;
	private float distance;
	private int numberOfActiveCars;
	private GameObject tempAICar;
	private GameObject tempAICarNextPoint;
	private int i;
	private Vector3 tempDist;

	void Start() 
	{
		outerRingNodes = new List<GameObject>();
		innerRingNodes = new List<GameObject>();

		playerLocation = Vector3.zero;
		lastAICarGenPlayerLocation = Vector3.zero;
		
		// Only colliders on layer 10 count as road nodes for the overlap checks below.
		layerMask = 1 << 10; //set on start, we can just do it once before ever needing it again.
		numberOfActiveCars = 0;
	}

	/// <summary>
	/// 2 phases first we remove cars, we check distances and then see if a car is to be removed
	/// second we check the nodes around the player, if the node falls with in a distance, a car is built.
	/// </summary>
	void Update () 
	{
		//keep player location updated for the object.
		playerLocation = PlayerVehicle.location;
		
		//grab the displacement to see if we need to spawn anything.
		displacement = playerLocation - lastAICarGenPlayerLocation;

		// A pass runs when the player has moved more than 2.5 units on x or z since the last pass,
		// or when 2 seconds have passed.
		if(Mathf.Abs(displacement.x) > 2.5f || Mathf.Abs(displacement.z) > 2.5f || Time.time > lastAICarGenTime + 2.0f)
		{
			CarCreationCoroutine();
		}
	}

	private void CarCreationCoroutine()
	{
		//removal phase.
		//loop the array of cars and check to see if they are in use.
		for(i = 0; i < aiCar.Length; i++)
		{
			//only valid to check if its in use.
			if(aiCar[i].GetComponent<PathFollow>().enabled == true)
			{
				// Squared distance avoids a square root, so 7.5 units becomes 56.25.
				distance = Vector3.SqrMagnitude(playerLocation - aiCar[i].transform.position);
				//hunt cars with a distance of > 7.5. since we are doing sqr, its actually > 56.25
				if(distance > 56.25f)
				{
					//we need to remove it and then deactivate the objects from the sceen.
					PathFollow pathFollow = aiCarPathFollows[i];
					pathFollow.path = null;
					pathFollow.pathRef = null;
					pathFollow.startPathNode = null;
					pathFollow.nextNodeMarker = null;
					aiCarMoveToObjects[i].objectToMoveTowards = null;
					aiCar[i].collider.enabled = false;
					ToggleCar(i, false);
					// This count must match the enabled cars, since it caps spawning at
					// aiCarCount.
					numberOfActiveCars -= 1;
				}
			}
		}

		//creation phase
		//we can use this check to spawn new objects.
		//first perform the overlapsphere to get the outer circle nodes.
		outerHits = Physics.OverlapSphere(playerLocation, 8.0f, layerMask.value);

		//go through the outer ring looking for nodes to create aicars.
		for (i = 0; i < outerHits.Length; i++)
		{
			// Only nodes more than 5 units away (25 squared) and inside the 8 unit sphere qualify,
			// which gives a ring rather than a disc.
			if (Vector3.SqrMagnitude(playerLocation - outerHits[i].gameObject.transform.position) > 25.0f && numberOfActiveCars < aiCarCount)
			{
				CreateAICar(outerHits[i].gameObject);
			}
		}

		lastAICarGenPlayerLocation = playerLocation;
		lastAICarGenTime = Time.time;
	}

	//convert arrays to lists, so we can mod them, and readjust their order to get slightyl randomized nodes.
	private void ConvertArrayToList(Collider[] hits, bool doOuter, bool randomize)
	{
		if (doOuter)
		{
			outerRingNodes.Clear();
		}
		else
		{
			innerRingNodes.Clear();
		}

		if (randomize)
		{
			int length = hits.Length;
			for (int x = 0; x < (length - 1); x++)
			{
				//randomise the array
				int swapIndex = Random.Range(x + 1, length - 1);
				randomHit = hits[swapIndex];
				tempHit = hits[x];
				hits[x] = randomHit;
				hits[swapIndex] = tempHit;
			}
		}

		for (int x = 0; x < hits.Length; x++)
		{
			//store in specified list
			if (doOuter)
			{
				outerRingNodes.Add(hits[x].gameObject);
			}
			else
			{
				innerRingNodes.Add(hits[x].gameObject);
			}
		}
	}

	private void CreateAICar(GameObject creationNode)
	{
		//now create a new car.
		//first check to make sure a car isn't too close to the creationpoint, as no collider checks on pathfollows :/
		bool tooClose = false;
		int numberOnPath = 0;
		int carIndex;

		// The node's parent holds the PathGen, and cars are counted per path by comparing against
		// it.
		PathGen pathGen = creationNode.transform.parent.gameObject.GetComponent<PathGen>();

		//check all active cars
		for (carIndex = 0; carIndex < aiCar.Length; carIndex++)
		{
			if (aiCarPathFollows[carIndex].enabled == true)
			{
				tempDist = (aiCar[carIndex].transform.position - creationNode.transform.position);
				// 3.0 is a squared distance, so this means within about 1.73 units.
				if (Vector3.SqrMagnitude(tempDist) < 3.0f)
				{
					tooClose = true;
				}
				if (aiCarPathFollows[carIndex].path == pathGen)
				{
					numberOnPath++;
				}
			}
		}

		// A path that already has three or more cars gets no new one.
		if (!tooClose && numberOnPath > 2)
		{
			tooClose = true;
		}

		if (!tooClose)
		{
			//spawn a new car at this node.
			//new AI can then move to the next node.
			int nodeCount = pathGen.nodes.Length;
			// Node names must be one-based integers, or int.Parse throws.
			int thisNode = int.Parse(creationNode.name) - 1;
			int nextNode = thisNode;

			//get the index of the nextNode.
			if (thisNode == 0)
			{
				// Cars head down the node order, so node 0 wraps to the last node.
				nextNode = nodeCount - 1;
			}
			else
			{
				nextNode--;
			}

			int inactiveCar = 0;
			// Takes the first disabled car in the pool, or -1 when all are in use.
			for (carIndex = 0; carIndex < aiCar.Length; carIndex++)
			{
				if (aiCarPathFollows[carIndex].enabled == false)
				{
					inactiveCar = carIndex;
					break;
				}
				if (carIndex == aiCar.Length - 1)
				{
					inactiveCar = -1;
				}
			}

			//check for valid inactive car.
			if (inactiveCar >= 0)
			{
				//set the aicar to the inactive car transform.
				tempAICar = aiCar[inactiveCar];
				ToggleCar(inactiveCar, true);
				tempAICar.transform.position = pathGen.nodes[thisNode].transform.position;
				tempAICar.transform.rotation = Quaternion.identity;
				tempAICar.transform.LookAt(pathGen.nodes[nextNode].transform.position);

				// Both PathFollow and MoveToObject steer toward this marker.
				nextPaths[inactiveCar].transform.position = pathGen.nodes[nextNode].transform.position;
				
				aiCarPathFollows[inactiveCar].path = pathGen;
				aiCarPathFollows[inactiveCar].pathRef = pathGen.gameObject;
				aiCarPathFollows[inactiveCar].startPathNode = pathGen.nodes[thisNode];
				aiCarPathFollows[inactiveCar].currentNode = 0;
				aiCarPathFollows[inactiveCar].nextNodeMarker = nextPaths[inactiveCar].gameObject.transform;
				aiCarPathFollows[inactiveCar].Instantiate();

				aiCarMoveToObjects[inactiveCar].objectToMoveTowards = nextPaths[inactiveCar].gameObject.transform;
				aiCarMoveToObjects[inactiveCar].Instantiate();
				
				numberOfActiveCars++;
			}
		}
	}

	private void ToggleCar(int carNum, bool state)
	{
		aiCarPathFollows[carNum].enabled = state;
		aiCarMoveToObjects[carNum].enabled = state;
		if (!state)
		{
			// Parked cars sit at x 1000, off the map.
			aiCar[carNum].rigidbody.MovePosition(new Vector3(1000.0f, 0.0f, 0.0f));
		}
	}
}
