using UnityEngine;

// The on-screen steering wheel. A horizontal drag turns it (a rightward drag clockwise, which
// is a negative angle around z); released, it springs back to straight.
public class DrivingWheelControl : MonoBehaviour
{
	const float kDegreesPerPixel = 1;
	public float angleLimit = 180;
	public float bounceBackSpeed = 100;
	public Transform wheelBG;
	private float angle;
	private bool held;
	private bool inputOn = true;

	void OnPress(bool pressed)
	{
		held = pressed && inputOn;
	}
	void OnDrag(Vector2 delta)
	{
		if(held)
		{
			SetAngle(Mathf.Clamp(angle - delta.x * kDegreesPerPixel, -angleLimit, angleLimit));
		}
	}
	void Update()
	{
		if(!held && angle != 0)
		{
			float step = bounceBackSpeed * Time.deltaTime;
			SetAngle(angle > 0 ? Mathf.Max(0, angle - step) : Mathf.Min(0, angle + step));
		}
	}
	void OnDisable()
	{
		held = false;
		SetAngle(0);
	}
	void SetAngle(float a)
	{
		angle = a;
		transform.localRotation = Quaternion.Euler(0, 0, angle);
	}
	// -1 to 1; positive is counterclockwise (left), so PlayerVehicle negates it.
	public float GetTurn()
	{
		return angleLimit > 0 ? angle / angleLimit : 0;
	}
	public void SetEnabled(bool state)
	{
		inputOn = state;
		held = held && state;
		NGUITools.SetActive(gameObject, state);
		if(wheelBG)
		{
			NGUITools.SetActive(wheelBG.gameObject, state);
		}
	}
	// The background is anchored on its own, so it is moved back under the wheel after the
	// HUD anchors change sides.
	public void UpdateBGPosition()
	{
		if(wheelBG)
		{
			wheelBG.position = new Vector3(transform.position.x, transform.position.y, wheelBG.position.z);
		}
	}
}
