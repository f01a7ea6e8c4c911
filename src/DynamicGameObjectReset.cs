/*
 * Records the world position, rotation and local scale in Awake and restores them on Reset. It
 * also zeroes the velocities of an attached Rigidbody.
 */
using UnityEngine;

public class DynamicGameObjectReset : MonoBehaviour
{
    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private Vector3 originalLocalScale;
    private Rigidbody rigidbody;

    private void Awake()
    {
        originalPosition = transform.position;
        originalRotation = transform.rotation;
        originalLocalScale = transform.localScale;
        rigidbody = GetComponent<Rigidbody>();
    }

    public void Reset()
    {
        if (rigidbody != null)
        {
            // Gravity is switched off so the restored body is not pulled away from its start pose,
            // and nothing here turns it back on.
            rigidbody.useGravity = false;
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }
        transform.position = originalPosition;
        transform.rotation = originalRotation;
        transform.localScale = originalLocalScale;
    }

}
