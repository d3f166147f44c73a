using UnityEngine;

// Moves an AI car's next-node marker along its path. Cars drive down the node numbers and
// wrap from the first node to the last; MoveToObject steers toward the marker.
public class PathFollow : MonoBehaviour
{
	// 0.5 units, squared, measured in x and z only.
	const float kReachedSqrDistance = 0.25f;
	public PathGen path;
	public GameObject pathRef;
	public Transform startPathNode;
	public Transform nextNodeMarker;
	public int currentNode;

	public void Instantiate()
	{
		currentNode = System.Array.IndexOf(path.nodes, startPathNode);
		NextNode();
	}
	void Update()
	{
		if(path == null || nextNodeMarker == null)
		{
			return;
		}
		Vector3 d = nextNodeMarker.position - transform.position;
		if(d.x * d.x + d.z * d.z < kReachedSqrDistance)
		{
			NextNode();
		}
	}
	void NextNode()
	{
		int count = path.nodes.Length;
		currentNode = (currentNode + count - 1) % count;
		nextNodeMarker.position = path.nodes[currentNode].position;
	}
}
