/*
 * After each frame's updates, pins this object's z to -10 while keeping x and y.
 */
using UnityEngine;

public class LockPosition : MonoBehaviour
{
    private void LateUpdate()
    {
        Vector3 temp = transform.position;
        temp.z = -10;
        transform.position = temp;
    }
}
