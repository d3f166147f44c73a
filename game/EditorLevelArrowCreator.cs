/*
 * In edit mode, lays a row of arrow instances evenly along the straight line from startPoint to
 * endPoint under arrowHolder, driven by inspector toggles. Each frame the tracked list is resized
 * to the count the spacing allows and every tracked arrow is repositioned, so moving either point
 * drags the row along. Committing forgets the arrows but leaves them in the scene; deleting
 * destroys them.
 */
using UnityEngine;
using System.Collections.Generic;
 
[ExecuteInEditMode]
public class EditorLevelArrowCreator : MonoBehaviour {

		public GameObject arrowHolder;
		public bool commitLineArrows;
		public bool createLineArrows;
		public bool deleteLineArrows;
		public float distanceBetweenArrows;
		public Transform startPoint;
		public Transform endPoint;
	
		public GameObject straightArrow;
		/// <summary>
		/// Arrows still controlled by this component; a commit empties it without destroying
		/// anything.
		/// </summary>
		List <GameObject> arrows;


		// Use this for initialization
		void Start ()
		{
				commitLineArrows = false;
				createLineArrows = false;
				deleteLineArrows = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (!Application.isPlaying) {
						if (arrowHolder == null) {
								print ("no arrow holder to create the arrow");
								return;
						}

						// Both endpoints are snapped to height 0.1 in the scene itself, not just
						// in this calculation.
						startPoint.position = new Vector3 (startPoint.position.x, 0.1f, startPoint.position.z);
						endPoint.position = new Vector3 (endPoint.position.x, 0.1f, endPoint.position.z);
		
						// The first edit-mode frame only creates the list; layout starts on the
						// next frame.
						if (arrows == null) {
								arrows = new List<GameObject> ();
								return;
						}

						GameObject arrow;

						float dist = Vector3.Distance (startPoint.position, endPoint.position);
						// For example, points 10 units apart with spacing 3 give 3.33, rounded to
						// 3 arrows at 0, 3 and 6 units from the start; equal points give 0.
						int numberOfArrow = Mathf.RoundToInt (dist / distanceBetweenArrows);

						Vector3 normalDirection = (endPoint.position - startPoint.position).normalized;

						// Surplus arrows are removed from the end even when createLineArrows is
						// off, so shortening the line destroys them.
						while (numberOfArrow < arrows.Count) {
								arrow = arrows [arrows.Count - 1];
								arrows.Remove (arrow);
								DestroyImmediate (arrow);

						}
				
						int prevNoOfArrows = arrows.Count;


						if (numberOfArrow > prevNoOfArrows && createLineArrows) {

								// Indices below prevNoOfArrows reuse existing arrows and the rest
								// are new instances.
								for (int i = 0; i < numberOfArrow; i++) {

										if (i > prevNoOfArrows - 1) {
												arrow = Instantiate (straightArrow, Vector3.zero, Quaternion.identity) as GameObject;
												arrow.transform.position = startPoint.position + normalDirection * i * distanceBetweenArrows;
												arrow.transform.LookAt (arrow.transform.position + normalDirection * (i + 1) * distanceBetweenArrows);
												arrow.transform.parent = arrowHolder.transform;
												// After parenting, local height is forced to 0.1 and
												// local X rotation to 90, laying the arrow flat
												// while keeping the heading from LookAt.
												arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, 0.1f, arrow.transform.localPosition.z);
												arrow.transform.localRotation = Quaternion.Euler(90, arrow.transform.localRotation.eulerAngles.y, arrow.transform.localRotation.eulerAngles.z);
						
												arrows.Add (arrow);
										} else {

												arrow = arrows [i];
												arrow.transform.position = startPoint.position + normalDirection * i * distanceBetweenArrows;
												arrow.transform.LookAt (arrow.transform.position + normalDirection * (i + 1) * distanceBetweenArrows);
												arrow.transform.parent = arrowHolder.transform;
												arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, 0.1f, arrow.transform.localPosition.z);
												arrow.transform.localRotation = Quaternion.Euler(90, arrow.transform.localRotation.eulerAngles.y, arrow.transform.localRotation.eulerAngles.z);
										}
								}
						}

						for (int i = 0; i <	arrows.Count; i++) {
				
								arrow = arrows [i];
								arrow.transform.position = startPoint.position + normalDirection * i * distanceBetweenArrows;
								arrow.transform.LookAt (arrow.transform.position + normalDirection * (i + 1) * distanceBetweenArrows);
								arrow.transform.parent = arrowHolder.transform;
								arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x, 0.1f, arrow.transform.localPosition.z);
								arrow.transform.localRotation = Quaternion.Euler(90, arrow.transform.localRotation.eulerAngles.y, arrow.transform.localRotation.eulerAngles.z);
								
						}
			
						// Committed arrows stay under arrowHolder but are no longer moved, trimmed
						// or deleted by this component.
						if (commitLineArrows && arrows.Count > 0) {
								arrows.Clear ();
								commitLineArrows = false;
								createLineArrows = false;

						}
			
						if (deleteLineArrows) {
								deleteLineArrows = false;
								createLineArrows = false;
								while (arrows.Count > 0) {
										arrow = arrows [arrows.Count - 1];
										arrows.Remove (arrow);
										DestroyImmediate (arrow);
								}
						}
				}
		}
}
