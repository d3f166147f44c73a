/*
 * Each frame, places the shadow at the vehicle's position plus offset, matching its rotation.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour {
	public Transform vehicleGO;
	public Transform shadowGO;
	public Vector3 shadowOffset;

	void Update () {
		shadowGO.position = vehicleGO.position + shadowOffset;
		shadowGO.rotation = vehicleGO.rotation;
	}
}
