/*
 * Runs the linked enemy movement only while this object's renderer is visible to some camera.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class VisMovementPause : MonoBehaviour
{
    [SerializeField] private EnemyMovement movementScript;

    protected void OnBecameVisible()
    {
        movementScript.enabled = true;
    }

    protected void OnBecameInvisible()
    {
        movementScript.enabled = false;
    }
}
