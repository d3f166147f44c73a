/*
 * Moves an object once in a straight line from a start point to an end point at speed 0.3, with
 * both points flattened to height 0.1. It faces the start point and plays its child animation.
 * When iTween reports completion, the object is destroyed.
 */
using UnityEngine;

public class TweenObject : MonoBehaviour {
    
    private Vector3 startPosition;
    private Vector3 endPosition;
    
    void Start () {
    }

    public void PlayTween() {
        gameObject.GetComponentInChildren<tk2dAnimatedSprite>().Play();
        gameObject.transform.position = new Vector3(startPosition.x, startPosition.y, startPosition.z);
        iTween.MoveTo(gameObject, iTween.Hash("position", endPosition, "speed", 0.3f, "looktarget", startPosition, "easetype", "linear", "oncomplete", "DestroyObject"));
    }

    void DestroyObject() {
        // Destroy the object
        Object.Destroy(gameObject);
    }
    
    public void SetStartAndEndPositionsAndStartOff(Vector3 start, Vector3 end) {
        startPosition = new Vector3(start.x, 0.1f, start.z);
        endPosition = new Vector3(end.x, 0.1f, end.z);
        PlayTween();
    }
    
}
