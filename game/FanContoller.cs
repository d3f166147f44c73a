using UnityEngine;

public class FanContoller : MonoBehaviour {
		
		private int rotSpeed; 
		
		// Use this for initialization
		void Start ()
		{
				// Integer degrees per second in 0 to 499, since the int overload excludes the
				// maximum; 0 leaves the fan still.
				rotSpeed = Random.Range (0, 500);
		}
		
		// Update is called once per frame
		void Update ()
		{
				transform.Rotate(0, rotSpeed*Time.deltaTime, 0);
		}
}
