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

								// Only children of invertin that have a Renderer and whose names
								// start with these three prefixes are collected.
								Renderer [] needScripts = invertin.GetComponentsInChildren<Renderer> ();
								foreach (Renderer r in needScripts) {
										if (r.gameObject.name.StartsWith ("LeftSprite") || r.gameObject.name.StartsWith ("ForwardSprite") || r.gameObject.name.StartsWith ("RightSprite")) {
												fromArrows.Add (r.gameObject);
										}
								}

								GameObject gameObject;
								foreach (GameObject transform in fromArrows) {
                                    gameObject = null;
										// A forward arrow becomes a straight arrow turned 180
										// degrees about Y. Left and right swap prefabs at the same
										// pose, reversing the course direction.
										if (transform.name.StartsWith ("ForwardSprite")) {
												gameObject = Instantiate (straightArrow, transform.transform.position, transform.transform.rotation) as GameObject;
												gameObject.transform.eulerAngles = new Vector3 (gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y + 180, gameObject.transform.eulerAngles.z);
												
										} else if (transform.name.StartsWith ("LeftSprite")) {
												gameObject = Instantiate (rightTurnArrow, transform.transform.position, transform.transform.rotation) as GameObject;
												
										} else if (transform.name.StartsWith ("RightSprite")) {
												gameObject = Instantiate (leftTurnArrow, transform.transform.position, transform.transform.rotation) as GameObject;												
										}
										if (gameObject == null) {
												print ("something wrong");
												continue;
										}
										toArrows.Add (gameObject);
										gameObject.transform.parent = invertin.transform;

								}
					
								// Originals are destroyed only after all replacements exist,
								// because the loop reads their transforms.
								DeleteArrows (fromArrows);
						}
				}
		}

		/// <summary>
		/// Destroys every object in the list and empties it; a null list is ignored.
		/// </summary>
		private void DeleteArrows (List <GameObject> toArrows)
		{
				if (toArrows != null) {
						foreach (GameObject arrow in toArrows) {
								DestroyImmediate (arrow);
						}
						toArrows.Clear ();
				}
		}
}
