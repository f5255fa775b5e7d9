using UnityEngine;

/// <summary>
/// Keeps the camera over the chosen character, at the camera's own depth.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
