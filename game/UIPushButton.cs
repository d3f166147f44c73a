using UnityEngine;

/// <summary>
/// Push buttons behave by swapping the sprite within a UISprite to another sprite within the same atlas.
/// </summary>

[AddComponentMenu("UI/Push Button")]
[ExecuteInEditMode]
public class UIPushButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string pressedSprite;

	bool isPushed = false;

	/// <summary>
	/// Reapplies the stored state on enable, since Push while disabled only records it.
	/// </summary>
	void OnEnable () { if (target != null) target.spriteName = isPushed ? pressedSprite : normalSprite; }

	void Start ()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
	}

	public void Push (bool pushed)
	{
		isPushed = pushed;

		// The enabled check makes Push from a disabled button defer the sprite swap until
		// OnEnable.
		if (enabled && target != null)
		{
			target.spriteName = pushed ? pressedSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}
}
