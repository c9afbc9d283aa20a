using UnityEngine;

/// <summary>
/// Keeps the camera over its target, at offset.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = new Vector3(0, 20, 0);

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
