// Stand-in for NGUI 2's UIAnchor and UIStretch: they place and scale their object in the UI's pixel units each frame.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;

	void Update()
	{
		float x = 0f, y = 0f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = -0.5f;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 0.5f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = -0.5f;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 0.5f;
		// Only the side is applied; NGUI's UIAnchor also takes a relative offset and places the
		// object through its UI camera.
		transform.localPosition = new Vector3(x * Screen.width, y * Screen.height, transform.localPosition.z);
	}
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;

	void Update()
	{
		Vector3 s = transform.localScale;
		if (style == Style.Horizontal || style == Style.Both) s.x = relativeSize.x * Screen.width;
		if (style == Style.Vertical || style == Style.Both) s.y = relativeSize.y * Screen.height;
		transform.localScale = s;
	}
}
