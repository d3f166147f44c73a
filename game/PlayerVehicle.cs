/*
 * Moves a physics vehicle each fixed step from steering and gas input, tracks collision damage,
 * and animates an auto-repair bar that restores health. FixedUpdate finds the steering wheel and
 * gas slider by name until both exist, and reads turn from tilt or the wheel. It zeroes gas for
 * 0.75 s after ignition, lets AccelerateStuff update the static vehicleSpeed, then pushes turn and
 * speed into both front wheel rigidbodies. Collisions with layers 11 or 12 reverse velocity and
 * may cost one health point. SetVehicleSprite maps health to sprite swaps, a delayed auto-repair
 * request limited by PlayerPrefs counters, or an engine fade.
 */
using UnityEngine;

public class PlayerVehicle : MonoBehaviour
{
	/// <summary>
	/// Scales TiltSensitivity when converting sideways tilt into a turn in [-1, 1].
	/// </summary>
	const float kTiltSensitivityScale = 7;
	public GameObject frontLeftWheel;
	public GameObject frontRightWheel;
	public GameObject frontLeftWheelSprite;
	public GameObject frontRightWheelSprite;
	public GameObject VehicleSprite;
	public GameObject autoRepairBar;
	public tk2dSprite cargoSprite;
	public float startingHealth;
	public float autoRepairSwingLength;
	public float startingY;
	public float forwardAcceleration = 450;
	public float reverseAcceleration = 400;
	public float maxForwardSpeed = 700;
	public float maxReverseSpeed = 450;
	public float angleLimit = 180;
	public float steeringBounceBackSpeed = 100;
	private float health;
    /// <summary>
    /// Minimum seconds between health losses, so repeated contacts within half a second cost at
    /// most one point.
    /// </summary>
    private float bufferTimeForNextHealthShrink = 0.5f;
    private float autoRepairSwingSpeed = 1.0f;
	private bool VehicleMovementOn;
	public float maxTurnAngle;
	public AudioSource ignitionClip;
	public AudioSource engineClip;
	public AudioSource crashClip;
    public AudioSource levelCompleteSound;
    public float minimumDamageSpeed;
    private float lastHealthShrinkTime;
    private float gas;
	private float turn;
	private DrivingWheelControl steeringWheel;
	private GasSliderControl slidingBar;
	
	private GameObject smokeParticles;
	[HideInInspector]
	public GameObject animationObject;
	/// <summary>
	/// Static, so every instance shares one signed speed: positive is forward, negative is reverse,
	/// bounded by the clamp in AccelerateStuff.
	/// </summary>
	public static float vehicleSpeed;
	/// <summary>
	/// Copied from transform.position every fixed step, even while movement is off.
	/// </summary>
	public static Vector3 location;
	/// <summary>
	/// Keeps the inspector's top speed from Start, because AccelerateStuff overwrites
	/// maxForwardSpeed with a gas-scaled cap.
	/// </summary>
	private float clampedMaxForwardSpeed;
	private float startingAutoRepairBarX;
	private bool startAutoRepairSwinging;
	private int autoRepairSwingDirection;
	private float collisionEnterSpeed;
	private bool engineIgnited;
	private float ignitionStartTime;
	private GameObject tempGO;
	bool isTiltControl;
	float tiltSensitivity;
	ScreenOrientation calibratedOrinetation;
	Vector3 calibratedAcceleration;
	private float turnAngle;
	private Vector3 turnAxis;
	private bool toggleAccelerationSlider;
	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0, so calibration persists between sessions.
	/// </summary>
	private bool isCalibrated {
		get {
			return PlayerPrefs.GetInt("isCalibrated") == 1;
		}
		set {
			PlayerPrefs.SetInt("isCalibrated", value ? 1 : 0);
		}
	}
	/// <summary>
	/// The setter shows the on-screen wheel only when tilt is off; if the wheel is not found yet,
	/// FixedUpdate applies the same rule once it finds it.
	/// </summary>
	public bool TiltControl {
		get {
			return isTiltControl;
		}
		set {
			isTiltControl = value;
			if(steeringWheel)
			{
				steeringWheel.SetEnabled(!isTiltControl);
			}
		}
	}
	public float TiltSensitivity {
		get {
			return tiltSensitivity;
		}
		set {
			tiltSensitivity = value;
		}
	}
	public float ReturnVehicleSpeed()
	{
		// Squared magnitude: a velocity of (3, 0, 4) returns 25, not 5.
		return gameObject.rigidbody.velocity.sqrMagnitude;
	}
	void Start()
	{
		transform.position = new Vector3(transform.position.x, startingY, transform.position.z);
		transform.rigidbody.velocity = new Vector3(0, 0, 0);
		VehicleMovementOn = true;
		health = startingHealth;
        lastHealthShrinkTime = 0;
		VehicleSprite.GetComponent<tk2dSprite>().SetSprite("1");
		clampedMaxForwardSpeed = maxForwardSpeed;
		startingAutoRepairBarX = autoRepairBar.transform.localPosition.x;
		startAutoRepairSwinging = false;
		engineIgnited = false;
		autoRepairSwingDirection = 1;
		// Any other stored mode, including none, selects the steering wheel.
		TiltControl = PlayerPrefs.GetString("ControlMode").Equals("Accelerometer");
		TiltSensitivity = PlayerPrefs.GetFloat("AccelSensitivity");
	}
	void Calibrate()
	{
		calibratedOrinetation = Screen.orientation;
		calibratedAcceleration = Input.acceleration;
		isCalibrated = true;
	}
	void FixedUpdate()
	{
		// While movement is off or animationObject is set, input and wheels are skipped, but
		// location and the repair bar still update.
		if(VehicleMovementOn && animationObject == null)
		{
			if(!steeringWheel)
			{
                tempGO = GameObject.Find("SteeringWheel");
                if (tempGO)
                {
                    steeringWheel = tempGO.GetComponent<DrivingWheelControl>();
                    steeringWheel.angleLimit = angleLimit;
                    steeringWheel.bounceBackSpeed = steeringBounceBackSpeed;
                    steeringWheel.SetEnabled(!isTiltControl);
                }
			}

			if(TiltControl)
			{
				// The cross product gives (-y, x, 0) of the acceleration, and the dot with down
				// makes turnAngle equal to -acceleration.x. With sensitivity 0.5 and x = 0.2, turn
				// = clamp(0.5 * 7 * 0.2) = 0.7.
				turnAxis = Vector3.Cross(Input.acceleration, new Vector3(0, 0, -1));
			    turnAngle = Vector3.Dot(-Vector3.up, turnAxis);
				turnAngle = turnAngle > 180 ? turnAngle - 360 : turnAngle;
				turnAngle = turnAngle < -180 ? turnAngle + 360 : turnAngle;
				turn = Mathf.Clamp(TiltSensitivity * kTiltSensitivityScale * -turnAngle, -1, 1);
			}
			else if(steeringWheel)
			{
				turn = -steeringWheel.GetTurn();
			}
			// On the step when the slider is first found, gas keeps its previous value.
			if(slidingBar)
			{
				gas = slidingBar.GetGas();
			}
			else
			{
                tempGO = GameObject.Find("SliderBar");
                if (tempGO)
                {
                    slidingBar = tempGO.GetComponent<GasSliderControl>();
                }
			}
			// Ignition happens once, at the first nonzero gas while timeScale is above 0.5.
			if(!engineIgnited && Mathf.Abs(gas) > 0.0001f && Time.timeScale > 0.5f)
			{
				engineIgnited = true;
				ignitionClip.Play();
				engineClip.Play();
				engineClip.pitch = 0.5f;
				ignitionStartTime = Time.time;
			}
			// Gas is held at zero for 0.75 s after ignition. Before ignition ignitionStartTime is
			// 0, so the first 0.75 s of game time are also held.
			if(Time.time < ignitionStartTime + 0.75f)
			{
				gas = 0;
			}
			// Must run before the wheel updates, which read the new vehicleSpeed.
			AccelerateStuff();
			SetWheelTurnAndSpeed(frontLeftWheel, turn, gas);
			SetWheelTurnAndSpeed(frontRightWheel, turn, gas);
			// Wheel sprites show twice the physical wheel yaw.
			float targetTurn = frontLeftWheel.transform.localEulerAngles.y;
			frontLeftWheelSprite.transform.localEulerAngles = new Vector3(0, targetTurn * 2, 0);
			frontRightWheelSprite.transform.localEulerAngles = new Vector3(0, targetTurn * 2, 0);
			// Pitch rises from 0.5 at no gas to 1.0 at full forward gas; reverse gas clamps to
			// 0.5.
			if(engineClip.isPlaying && Time.time > ignitionStartTime + 0.5f)
			{
				engineClip.pitch = 0.5f + Mathf.Clamp01(gas) * 0.5f;
			}
		}
		location = transform.position;
		// The bar slides right at twice the swing speed until it reaches startingX + swingLength,
		// then turns back. When it drops below its start, it hides and adds one health point,
		// capped at 5.
		if(startAutoRepairSwinging)
		{
			autoRepairBar.transform.localPosition += new Vector3(Time.deltaTime * autoRepairSwingDirection * autoRepairSwingSpeed * 2, 0, 0);
			if(autoRepairBar.transform.localPosition.x > startingAutoRepairBarX + autoRepairSwingLength)
			{
				autoRepairBar.transform.localPosition = new Vector3(startingAutoRepairBarX + autoRepairSwingLength, autoRepairBar.transform.localPosition.y, autoRepairBar.transform.localPosition.z);
				autoRepairSwingDirection = -1;
			}
			if(autoRepairBar.transform.localPosition.x < startingAutoRepairBarX)
			{
				startAutoRepairSwinging = false;
				autoRepairBar.renderer.enabled = false;
				autoRepairSwingDirection = 1;
				SetHealth(Mathf.Clamp(health + 1, -1, 5));
			}
		}
	}
	void AccelerateStuff()
	{
		// Local and reset every call, so SmoothDamp carries no velocity between steps.
		float refVel = 0;
		if(gas > 0)
		{
			vehicleSpeed += Time.deltaTime * forwardAcceleration * gas;
			if(gas > 0.25f)
			{
				// Sets the cap to top speed times gas, e.g. 700 * 0.5 = 350. At gas of 0.25 or
				// less, the last cap stays.
				maxForwardSpeed = clampedMaxForwardSpeed * gas;
			}
		}
		else if(gas < 0)
		{
			vehicleSpeed += Time.deltaTime * reverseAcceleration * gas;
		}
		else
		{
			vehicleSpeed = Mathf.SmoothDamp(vehicleSpeed, 0, ref refVel, Time.deltaTime * 8);
		}
		vehicleSpeed = Mathf.Clamp(vehicleSpeed, -maxReverseSpeed, maxForwardSpeed);
		// Gas under 0.1 in either direction is also damped toward zero after the clamp.
		if(Mathf.Abs(gas) < 0.1)
		{
			vehicleSpeed = Mathf.SmoothDamp(vehicleSpeed, 0, ref refVel, Time.deltaTime * 8);
		}
	}
	void OnCollisionEnter(Collision collision)
	{
		int layer = collision.gameObject.layer;
		// Only these two layers react; for layer 12 the other body's velocity is also zeroed.
		if(layer == 11 || layer == 12)
		{
			if(health > 0)
			{
				rigidbody.velocity = - rigidbody.velocity;
				vehicleSpeed = 0;
				if(layer == 12)
				{
					collision.collider.rigidbody.velocity = Vector3.zero;
				}
				collisionEnterSpeed = collision.relativeVelocity.magnitude ;
				// Damage needs relative speed above minimumDamageSpeed and the buffer time since
				// the last loss.
				if(collisionEnterSpeed > minimumDamageSpeed && Time.time > lastHealthShrinkTime + bufferTimeForNextHealthShrink)
				{
					health -- ;
                    lastHealthShrinkTime = Time.time;
					SetVehicleSprite(health);
					if(!crashClip.isPlaying)
					{
						// Pitch is 0.5 + 0.5 * clamp01(0.5 * excess): an excess speed of 1 gives
						// 0.75, and 2 or more gives 1.0.
						crashClip.pitch = 0.5f + 0.5f * Mathf.Clamp01(0.5f * (collisionEnterSpeed - minimumDamageSpeed));
						crashClip.Play();
					}
				}
			}
		}
	}
	/// <summary>
	/// Zeroes speed every step while touching any collider, not only layers 11 and 12.
	/// </summary>
	void OnCollisionStay()
	{
		vehicleSpeed = 0;
	}
	public void SetHealth(float h)
	{
		health = h;
		SetVehicleSprite(h);
	}
	/// <summary>
	/// Re-applies the sprite for the current health, which can again schedule auto-repair.
	/// </summary>
	public void SetHealth()
	{
		SetVehicleSprite(health);
	}
	public float GetHealth()
	{
		return health;
	}
	public void SetCargoSprite(string spriteName)
	{
		if(cargoSprite != null)
		{
			// "none" hides the cargo renderer instead of naming a sprite.
			if(spriteName == "none")
			{
			   cargoSprite.gameObject.renderer.enabled = false;
			}
			else
			{
			   cargoSprite.gameObject.renderer.enabled = true;
			   cargoSprite.SetSprite(spriteName);
			}
		}
	}
	/// <summary>
	/// Above 4.75 shows sprite "1", below 3 shows "6", and between 3 and 4.75 the sprite is
	/// unchanged. Health strictly between 0.25 and 4.75 schedules repair in 0.5 s, and below 0.5
	/// fades the engine; e.g. health 4 only schedules repair, while health 0 shows "6" and fades.
	/// </summary>
	public void SetVehicleSprite(float health)
	{
		if (health > 4.75f) {
			VehicleSprite.GetComponent<tk2dSprite> ().SetSprite ("1");
			print("1st damage sprite.");
		} else if (health < 3) {
			VehicleSprite.GetComponent<tk2dSprite> ().SetSprite ("6");
			print("Vehicle totalled. Health = " + health);
		}
		if(health < 4.75f && health > 0.25f)
		{
			Invoke("InitiateAutoRepair", 0.5f);
		}
		if(health < 0.5)
		{
			FadeEngineSound();
		}
		
	}
	public void FadeEngineSound()
	{
		// Ignores time scale, so the fade completes even while paused.
		iTween.AudioTo(gameObject, iTween.Hash ("audiosource", engineClip, "pitch", .5f, "volume", 0.0f, "time", 1.0f, "easetype", "linear", "ignoretimescale", true));
	}
	public void LevelCompleteSounds()
	{
		FadeEngineSound();
	}
    public void PlayCheckPointReachedSound()
    {
        levelCompleteSound.Play();
    }
	public void LevelFailedSounds()
	{
		FadeEngineSound();
	}
	void InitiateAutoRepair()
	{
		// Does nothing while a swing is running or AutoRepairOn is not 1. Unlimited mode skips the
		// counter; otherwise one stored repair is consumed and saved.
		if (!startAutoRepairSwinging && PlayerPrefs.GetInt ("AutoRepairOn") == 1)
        {
            if (PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1)
            {
                print("doing autoRepair");
                autoRepairBar.renderer.enabled = true;
                autoRepairSwingDirection = 1;
                startAutoRepairSwinging = true;
            }
            else if (PlayerPrefs.GetInt("AvailableAutoRepairs") > 0)
            {
                print("doing autoRepair");
                autoRepairBar.renderer.enabled = true;
                autoRepairSwingDirection = 1;
                startAutoRepairSwinging = true;
                PlayerPrefs.SetInt("AvailableAutoRepairs", PlayerPrefs.GetInt("AvailableAutoRepairs") - 1);
                PlayerPrefs.Save();
            }
		}
	}
	public void ToggleVehicleMovementOnState(bool state)
	{
		VehicleMovementOn = state;
	}
	void SetWheelTurnAndSpeed(GameObject wheel, float turn, float speed)
	{
		// Removes the wheel's local vertical velocity component.
		Vector3 localVelocity = wheel.transform.InverseTransformDirection(wheel.rigidbody.velocity);
		localVelocity = new Vector3 (localVelocity.x, 0, localVelocity.z);
		wheel.rigidbody.velocity = wheel.transform.TransformDirection(localVelocity);
		// Rotates the wheel to turn * maxTurnAngle, then clamps it using 0..360 Euler values: with
		// a limit of 30, 330 stays and 300 becomes 330.
		wheel.transform.localRotation = Quaternion.Euler(new Vector3(0, turn * maxTurnAngle, 0));
		if(wheel.transform.localEulerAngles.y < 180)
		{
			if(wheel.transform.localEulerAngles.y > maxTurnAngle)
			{
				wheel.transform.localEulerAngles = new Vector3(0, maxTurnAngle, 0);
			}
		}
		else if(wheel.transform.localEulerAngles.y < 360 - maxTurnAngle)
		{
			wheel.transform.localEulerAngles = new Vector3(0, 360 - maxTurnAngle, 0);
		}
		// Speed is scaled by deltaTime along the wheel's right axis: 700 at 0.02 s gives 14
		// units/s.
		wheel.rigidbody.velocity = wheel.transform.right * vehicleSpeed * Time.deltaTime;
	}
}
