/*
 * Flies a bird sprite past the camera at intervals. After each interval it spawns 4–5 units from
 * the camera on x or z, at height 2, and flies level toward the camera, drifting and sometimes
 * gliding. Once it is more than 5 units from the camera on x or z, it jumps back to its wait
 * position.
 */
using UnityEngine;

public class BirdFlyScript : MonoBehaviour {
	
	public UnityEngine.Transform cameraTransform;
			
	public float frequency;
	public float speed;
	public float startingOffSet;
	
	public tk2dAnimatedSprite birdSprite;
	
	private UnityEngine.Transform thisTransform;
	private 	float lastFlightTime;	
	private bool flying;
	private  UnityEngine.Vector3 targetDirection;
	private UnityEngine.Vector3 creationBounds;
	
	private bool gliding;
	private float glidingStartTime;	
	
	private UnityEngine.Vector3 waitPosition;		
	
	//screen width and height
	private int width;
	private int height;	
	private UnityEngine.Vector3 positionOnScreen;
	private UnityEngine.Vector3 displacement;
	private UnityEngine.Vector3 startPosition;
	private int decider;
		
	void Start () 
	{
		thisTransform = transform;		
		waitPosition =thisTransform.position;						
		// Backdates the last flight so the first one starts startingOffSet seconds after Start,
		// rather than a full frequency later.
		lastFlightTime = Time.time-frequency + startingOffSet;
		gliding = false;
		flying = false;
		
		width = Screen.width;
		height = Screen.height;		
	}	
	
	void Update () 
	{	
		if(flying)
		{			
			positionOnScreen = Camera.mainCamera.WorldToScreenPoint(thisTransform.position);										
			// Drift is only added while the bird is inside the middle 60% of the screen on both
			// axes. The x range of -1 to 5 pushes it mostly toward +x.
			if( positionOnScreen.x>width*0.2f &&  positionOnScreen.x<width*0.8f && positionOnScreen.y>height*0.2f &&  positionOnScreen.y<height*0.8f)
			{
				//add some random rotation to the bird movement	
				targetDirection = targetDirection + new UnityEngine.Vector3(UnityEngine.Random.Range(-1.0f,5.0f),0, UnityEngine.Random.Range(-1.0f,1.0f))*Time.deltaTime;	
			}						
			thisTransform.LookAt(thisTransform.position+ targetDirection);			
			thisTransform.position += thisTransform.forward * Time.deltaTime*speed;
			
			displacement = thisTransform.position - cameraTransform.position;
			
			// The 0–1 s threshold is re-rolled every frame, so a glide ends at a random moment. A
			// new glide has a 1 in 10 chance per frame, and only while the frame named 4 is
			// showing.
			if(gliding && Time.time>glidingStartTime+UnityEngine.Random.Range(0,1.0f))
			{
				gliding = false;
				birdSprite.Resume();
			}
			else if(UnityEngine.Random.Range(0,10)==0 && birdSprite.CurrentSprite.name.Equals("4"))
			{
				birdSprite.Pause();
				gliding = true;
				glidingStartTime = Time.time;
			}
			//the bird is far from the camera, so it is sent back to its waiting position
			if(UnityEngine.Mathf.Abs(displacement.x)>5 || Mathf.Abs(displacement.z)>5)
			{
			
				flying = false;
				// The next flight begins frequency plus 0–3 s from now.
				lastFlightTime = Time.time+ Random.Range(0.0f,3.0f);
				thisTransform.position = waitPosition;
			}		
		}
		else if(Time.time>lastFlightTime+frequency)
		{
			flying = true;
			
			startPosition = cameraTransform.position;
			// One axis always gets a 4–5 unit offset and the other 0–5, each with a random sign,
			// so the bird starts inside the 5 unit reset box.
			if(GetRandom()==1)
			startPosition += new UnityEngine.Vector3(GetRandom()*UnityEngine.Random.Range(4.0f,5.0f),0,GetRandom()*UnityEngine.Random.Range(0.0f,5.0f));
			else 				startPosition += new UnityEngine.Vector3(GetRandom()*UnityEngine.Random.Range(0.0f,5.0f),0,GetRandom()*UnityEngine.Random.Range(4.0f,5.0f));				 
			thisTransform.position = startPosition;			
			thisTransform.position = new UnityEngine.Vector3(thisTransform.position.x,2,thisTransform.position.z);
			
			targetDirection = cameraTransform.position - thisTransform.position ;
			// y is zeroed so the bird flies level toward where the camera was when it spawned.
			targetDirection = new UnityEngine.Vector3(targetDirection.x,0, targetDirection.z);						
		}
	}
	
	private int GetRandom()
	{
		// Random.Range with ints excludes the upper bound, so this gives 0 or 1 and the method
		// returns -1 or 1 with equal odds.
		decider= UnityEngine.Random.Range(0,2);
		if(decider==0)
		return -1;
		else return 1;
	}	
}
