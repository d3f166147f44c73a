/*
 * In edit mode, when invertArrows is ticked, swaps each arrow sprite under invertin for its
 * reverse. Forward arrows become a straight arrow turned 180 degrees about Y, left arrows become
 * the right-turn prefab and right arrows become the left-turn prefab, each at the original
 * position and rotation. The replacements are parented to invertin and the originals are
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
 
[ExecuteInEditMode]
public class EditorLevelArrowInverter : MonoBehaviour {

		public bool invertArrows;
		List <GameObject> fromArrows;
		List <GameObject> toArrows;
		public GameObject invertin;

		public GameObject straightArrow;
		public GameObject leftTurnArrow;
		public GameObject rightTurnArrow;


		// Use this for initialization
		void Start ()
		{
				invertArrows = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (!Application.isPlaying) {
						if (invertArrows) {
								invertArrows = false;
					
								fromArrows = new List<GameObject> ();
								toArrows = new List<GameObject> ();

								DeleteArrows (toArrows);

								// Collected before any replacement exists, so new arrows are not
								// inverted in the same pass; GetComponentsInChildren also checks
								// invertin itself and skips inactive objects by default.
								Renderer [] renderers = invertin.GetComponentsInChildren<Renderer> ();
								foreach (Renderer r in renderers) {
										if (r.gameObject.name.StartsWith ("LeftSprite") || r.gameObject.name.StartsWith ("ForwardSprite") || r.gameObject.name.StartsWith ("RightSprite")) {
												fromArrows.Add (r.gameObject);
										}
								}

								GameObject newArrow;
								foreach (GameObject oldArrow in fromArrows) {
                                    newArrow = null;
										if (oldArrow.name.StartsWith ("ForwardSprite")) {
												newArrow = Instantiate (straightArrow, oldArrow.transform.position, oldArrow.transform.rotation) as GameObject;
												newArrow.transform.eulerAngles = new Vector3 (newArrow.transform.eulerAngles.x, newArrow.transform.eulerAngles.y + 180, newArrow.transform.eulerAngles.z);
												
										} else if (oldArrow.name.StartsWith ("LeftSprite")) {
												newArrow = Instantiate (rightTurnArrow, oldArrow.transform.position, oldArrow.transform.rotation) as GameObject;
												
										} else if (oldArrow.name.StartsWith ("RightSprite")) {
												newArrow = Instantiate (leftTurnArrow, oldArrow.transform.position, oldArrow.transform.rotation) as GameObject;												
										}
										if (newArrow == null) {
												print ("something wrong");
												continue;
										}
										toArrows.Add (newArrow);
										newArrow.transform.parent = invertin.transform;

								}
					
								// The originals are destroyed only after every replacement exists,
								// because their transforms supply the poses.
								DeleteArrows (fromArrows);
						}
				}
		}

		private void DeleteArrows (List <GameObject> arrows)
		{
				if (arrows != null) {
						foreach (GameObject arrow in arrows) {
								DestroyImmediate (arrow);
						}
						arrows.Clear ();
				}
		}
}
