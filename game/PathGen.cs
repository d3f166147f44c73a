/*
 * Collects this object's child transforms into nodes, skipping its own transform, names them 1 to
 * n, and draws a line through them with iTween, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathGen : MonoBehaviour {
	
	public Transform[] nodes;
	
	private Transform[] transforms;
	
	
	private void Start () {
		transforms = GetComponentsInChildren<Transform>();
		nodes = new Transform[transforms.Length-1];
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i] = transforms[i+1];
			nodes[i].gameObject.name = (i+1)+"";
		}
	}
	private void OnDrawGizmos () {
		iTween.DrawLine(nodes);
	}
}
