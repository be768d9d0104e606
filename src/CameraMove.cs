/*
 * Makes the camera follow a target each LateUpdate, after movement has been applied, unless the
 * target is missing or LevelManager blocks control. Without height sync, the camera follows only
 * the target's x and keeps a fixed height and its own depth.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public static CameraMove Instance;
    public GameObject m_CameraTarget;
    public bool m_SyncHeight;
    public Vector3 m_Offset;
    public float m_HeightOffset;


    void Awake()
    {
        Instance = this;
    }


    // Update is called once per frame
    void LateUpdate()
    {
        if (!m_CameraTarget)
            return;

        if (!LevelManager.Instance.g_AllowControllerMove)
            return;

        // Forced to -10 each frame, so any inspector value for z is ignored.
        m_Offset.z = -10.0f;
        Vector3 CameraPosition;
        if (!m_SyncHeight)
        {
            Vector3 TargetPosition = m_CameraTarget.transform.position;
            // The z term cancels the -10 offset added below, so depth stays unchanged. With target
            // x 5, m_HeightOffset 2 and offset (1, 0.5, -10), the camera ends at (6, 2.5, its
            // current z).
            CameraPosition = new Vector3(TargetPosition.x, m_HeightOffset, transform.position.z - m_Offset.z);
        }
        else
        {
            // With sync on, the camera copies the target's full position, so it ends 10 units
            // behind the target on z.
            CameraPosition = m_CameraTarget.transform.position;
        }
        transform.position = CameraPosition + m_Offset;
    }
}
