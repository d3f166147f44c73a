using UnityEngine;

// On the UI root that carries the game camera: keeps it over the player's vehicle in x and z,
// at its own height.
public class CameraMovement : MonoBehaviour
{
	void Update()
	{
		Vector3 target = PlayerVehicle.location;
		transform.position = new Vector3(target.x, transform.position.y, target.z);
	}
	public void Disable()
	{
		enabled = false;
	}
}
