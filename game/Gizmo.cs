/*
 * Draws a wire sphere of radius 0.1 at this object's position in the editor.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.1f);
    }
}
