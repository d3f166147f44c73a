using UnityEngine;

// The accelerator. Dragging up gives gas up to 1 and down reverse to -1 over range pixels;
// released, it snaps back to rest.
public class GasSliderControl : MonoBehaviour
{
	public float range = 100;
	public Transform knob;
	public Transform sliderBG;
	private float gas;
	private bool held;
	private Vector3 knobRest;

	void Awake()
	{
		if(knob)
		{
			knobRest = knob.localPosition;
		}
	}
	void OnPress(bool pressed)
	{
		held = pressed;
		if(!pressed)
		{
			SetGas(0);
		}
	}
	void OnDrag(Vector2 delta)
	{
		if(held && range > 0)
		{
			SetGas(Mathf.Clamp(gas + delta.y / range, -1, 1));
		}
	}
	void OnDisable()
	{
		held = false;
		SetGas(0);
	}
	void SetGas(float g)
	{
		gas = g;
		if(knob)
		{
			knob.localPosition = knobRest + new Vector3(0, gas * range, 0);
		}
	}
	public float GetGas()
	{
		return gas;
	}
	public void UpdateBGPosition()
	{
		if(sliderBG)
		{
			sliderBG.position = new Vector3(transform.position.x, transform.position.y, sliderBG.position.z);
		}
	}
}
