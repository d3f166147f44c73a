/*
 * Periodically flies an airbus sprite along a fixed line, picking a random direction and one of
 * two sprites for each pass. While a pass runs, the runway lights play. Update starts a pass once
 * frequency seconds have passed since the last one started and none is running. It then moves the
 * plane until it overshoots the target. Non-trigger colliders whose root object is tagged
 * PlayerVehicle get SetHealth(-1f) when they enter its trigger.
 */
using UnityEngine;

public class LAXAirBusScript : MonoBehaviour
{
	public float movementSpeed;
	public float frequency;
	public tk2dSprite airBusSprite;
	public GameObject runWayLightsParent;
	
	Transform thisTransform;
	Vector3 direction;
	Vector3 target;
	float lastLandingTime;
	bool landing;
	
	tk2dAnimatedSprite[] runWayLights;
	
	void Start()
	{
		thisTransform = transform;
		landing = false;
		lastLandingTime = Time.time;
		// This moves the first landing to about one second after start; for example, frequency 10
		// at time 0 gives -9, so Update fires once time passes 1.
		lastLandingTime = Time.time - frequency + 1f;
	}
	
	void InitiateLanding()
	{
		if (Random.Range(0, 2) == 0)
		{
			thisTransform.position = position1;
			target = position2;
			direction = new Vector3(1f, 0f, 0f);
			thisTransform.rotation = Quaternion.Euler(0f, -90f, 0f);
		}
		else
		{
			thisTransform.position = position2;
			target = position1;
			direction = new Vector3(-1f, 0f, 0f);
			thisTransform.rotation = Quaternion.Euler(0f, 90f, 0f);
		}

        if (Random.Range(0, 2) == 0)
        {
            airBusSprite.SetSprite("Airbus");
        }
        else
        {
            airBusSprite.SetSprite("AirBus1");
        }
	}
	
	Vector3 position1 = new Vector3(-23f, 0.5f, -0.9716527f);
	Vector3 position2 = new Vector3(20f, 0.5f, -0.9716527f);
	
	void Update()
	{
		if (Time.time > lastLandingTime + frequency && !landing)
		{
			lastLandingTime = Time.time;
			landing = true;
			InitiateLanding();
			ToggleRunWayLights(true);
		}
		
		if (landing)
		{
			thisTransform.position += direction * Time.deltaTime * movementSpeed;
			// A positive dot product means the plane has moved past the target along its
			// direction, so it snaps onto the target; for example, a target at x 20 and a position
			// at x 20.3 give 0.3.
			if (Vector3.Dot(direction, thisTransform.position - target) > 0f)
			{
				landing = false;
				thisTransform.position = target;
				ToggleRunWayLights(false);
			}
		}
	}
	
	void ToggleRunWayLights(bool state)
	{
		if (runWayLights == null)
		{
			// The lights are looked up once, on the first toggle, and reused after that.
			runWayLights = runWayLightsParent.GetComponentsInChildren<tk2dAnimatedSprite>();
		}
		
		foreach (tk2dAnimatedSprite runWayLight in runWayLights)
		{
			if (state)
			{
				runWayLight.Play();
			}
			else if (runWayLight.Playing)
			{
				runWayLight.Stop();
				runWayLight.SetSprite("Police Side Light Off");
			}
		}
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.transform.root.gameObject.tag == "PlayerVehicle" && !collider.isTrigger)
        {
			collider.gameObject.GetComponent<PlayerVehicle>().SetHealth(-1f);
        }
    }
}
