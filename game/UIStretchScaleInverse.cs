using UnityEngine;

/// <summary>
/// Allows us to scale a widget (Usually a background) in such a way 
/// that when the object's aspect ratio, dictated by the single "UIStretched" component 
/// beneath it's parent panel is correct, it's scale will read as (1,1,1)
/// </summary>
public class UIStretchScaleInverse : MonoBehaviour {
	
	#region Variables
	// The stretch component which is being inverted
public UIStretch parentStretch;
public UIPanel parentPanel;
	// The last known screen height and width
	private int prevScreenWidth;
	private int prevScreenHeight;
	// The initial scale of the widget
	Vector3 startingScale;
	#endregion
	
	#region Initialisation
void Start () {
	prevScreenWidth = 0;
	prevScreenHeight = 0;
}
	#endregion
	#region Update Loop
	// Update is called once per frame
	void Update ()
	{
		if (Screen.width != prevScreenWidth || Screen.height != prevScreenHeight)
		{
			// The starting scale is captured only on the first detected size, before any FixScale
			// has altered it.
			if( prevScreenWidth == 0 && prevScreenHeight == 0 )
				startingScale = transform.localScale;
			prevScreenWidth = Screen.width;
			prevScreenHeight = Screen.height;
			
			// Delayed so the parent UIStretch has applied its new scale before it is read; several
			// size changes within the delay each schedule a call.
			Invoke("FixScale", 0.03f);
		}
	}
	#endregion
	
	#region Methods
	void FixScale()
	{
		// Get the change in scale caused by the stretch component of the parent panel
		Vector3 parentScale = parentStretch.gameObject.transform.localScale;
		// Only the x axis is divided, so a parent scaled to (2,1,1) gives the widget x scale
		// startingScale.x/2.
		float ar = parentScale.x/parentScale.y;
		
		// Invert those scale changes to give the widget a scale of (1,1,1);
		transform.localScale = new Vector3(startingScale.x/ar, startingScale.y, startingScale.z);
		parentPanel.Refresh();
	}
	#endregion
}
