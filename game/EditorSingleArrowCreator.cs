/*
 * Places single turn or straight arrows by hand in edit mode, using this object as a cursor.
 * Ticking a create toggle spawns that arrow at the cursor under arrowsHolder and makes it the
 * current arrow. With move on, the current arrow follows the cursor's movement; otherwise it turns
 * to point its up axis at the cursor. The last arrow rotation is reused for the next arrow.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class EditorSingleArrowCreator : MonoBehaviour {
		public bool createLeftArrow;
		public bool createStraightArrow;
		public bool createRightArrow;
		public bool updatePathNodes;
		public bool move;
		public GameObject arrowsHolder;

		public GameObject leftTurnArrow;
		public GameObject straightArrow;
		public GameObject rightTurnArrow;
		GameObject currentArrow;
		Vector3 previousPosition;
		Quaternion previousArrowRotation;
		
		// Use this for initialization
		void Start ()
		{
				createLeftArrow = false;
				createStraightArrow = false;
				createRightArrow = false;
				updatePathNodes = false;
				move = false;
				previousPosition = transform.position;
				previousArrowRotation = Quaternion.identity;
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (!Application.isPlaying) {
						if (arrowsHolder == null) {
								return;
						}

						// At most one arrow is created per frame, checking left, then straight,
						// then right.
						if (createLeftArrow) {
								currentArrow = Instantiate (leftTurnArrow, transform.position, previousArrowRotation) as GameObject;
										createLeftArrow = false;
										currentArrow.transform.parent = this.arrowsHolder.transform;
										currentArrow.transform.localPosition = new Vector3(currentArrow.transform.localPosition.x, 0.1f, currentArrow.transform.localPosition.z);

								} else if (createStraightArrow) {
										currentArrow = Instantiate (straightArrow, transform.position, previousArrowRotation) as GameObject;
										createStraightArrow = false;
										currentArrow.transform.parent = this.arrowsHolder.transform;
										currentArrow.transform.localPosition = new Vector3(currentArrow.transform.localPosition.x, 0.1f, currentArrow.transform.localPosition.z);

										
								} else if (createRightArrow) {
										currentArrow = Instantiate (rightTurnArrow, transform.position, previousArrowRotation) as GameObject;
										createRightArrow = false;
										currentArrow.transform.parent = this.arrowsHolder.transform;
										currentArrow.transform.localPosition = new Vector3(currentArrow.transform.localPosition.x, 0.1f, currentArrow.transform.localPosition.z);

								} else if(currentArrow != null) {
										if (move) {
												Vector3 position = transform.position;
												// Parenting keeps the arrow's world pose, so
												// attaching it at the previous cursor position and
												// then moving the cursor shifts the arrow by exactly
												// the cursor's movement since the last frame.
												transform.position = previousPosition;
												currentArrow.transform.parent = transform;

												transform.position = position;
												currentArrow.transform.parent = this.arrowsHolder.transform;
												previousArrowRotation = currentArrow.transform.localRotation;

										} else {
				
												Vector3 newDirection = transform.position - currentArrow.transform.position;
				
												// Compares the squared length with 0.25, a distance
												// of 0.5; closer than that, the arrow falls back to
												// the stored rotation.
												if (newDirection.sqrMagnitude > 0.5f*0.5f) {
														newDirection = new Vector3 (newDirection.x, 0, newDirection.z);
														currentArrow.transform.rotation = Quaternion.FromToRotation (currentArrow.transform.up, newDirection) * currentArrow.transform.rotation;
														
														Vector3 arrowRot = currentArrow.transform.localEulerAngles;
														// After aiming, local X is forced to 90 and Z to 0
														// so the arrow lies flat and keeps only its yaw.
														currentArrow.transform.localEulerAngles = new Vector3 (90, arrowRot.y, 0);
										
												} else {
														currentArrow.transform.localRotation = previousArrowRotation;

												}
										}
				
								} else if (updatePathNodes) {
										updatePathNodes = false;
								}
								previousPosition = transform.position;
						}
				}

		private void OnDisable(){
				if (currentArrow != null) {
						// Remembered so the next arrow created after re-enabling starts with this
						// rotation.
						previousArrowRotation = currentArrow.transform.localRotation;
				}
				currentArrow = null;
				move = false;
				previousPosition = transform.position;	
			
		}

		private void OnEnable(){
				// Reset so the first move after enabling does not jump by the distance the cursor
				// moved while disabled.
				previousPosition = transform.position;				
		}
}
