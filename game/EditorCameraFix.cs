using UnityEngine;

[ExecuteInEditMode]
public class EditorCameraFix : MonoBehaviour
{
		
		public bool fixCamera;
		// Use this for initialization
		void Start ()
		{
				fixCamera = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
				// One-shot inspector toggle: it resets itself, then points every child
				// UIButtonMessage at this GameObject.
				if (fixCamera) {
						fixCamera = false;

						UIButtonMessage[] buttons = gameObject.GetComponentsInChildren <UIButtonMessage> ();
						foreach(UIButtonMessage button in buttons)
						{
								button.target = gameObject;
						}
				}
		}
}
