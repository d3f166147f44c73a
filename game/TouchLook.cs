using UnityEngine;
/// <summary>
/// This script lets the player rotate the camera view by dragging a finger across the screen.
/// </summary>

[AddComponentMenu("Camera-Control/Touch Look")]

public class TouchLook : MonoBehaviour {
	public bool invertX;
	public bool invertY;
	public float sensitivityX = 5f;
	public float sensitivityY = 5f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.touches.Length>0 && Input.touches[0].phase == TouchPhase.Moved) {
			Vector2 deltaPosition=Input.touches[0].deltaPosition;
			
			// Scaled by Time.deltaTime, so the same drag turns the view by different amounts at
			// different frame rates.
			float xAng=deltaPosition.x*sensitivityX*Time.deltaTime;
			// Without inversion the sign is flipped, so dragging right turns the view left.
			xAng=(invertX==true)?xAng:-xAng;
			
			float yAng=deltaPosition.y*sensitivityY*Time.deltaTime;
			yAng=(invertY==true)?yAng:-yAng;
			
			// Horizontal drag rotates around y, vertical drag around x; no pitch clamp is applied.
			transform.localEulerAngles+=new Vector3(yAng,xAng,0);
		}
	}
}
