/*
 * On start, hides the lobby, disables background music, and makes the camera sync its height while
 * following the scene's target point with no offset.
 */
using UnityEngine;

public class StoryWCScene : MonoBehaviour
{
    [SerializeField]
    private GameObject m_SceneCamreaTargetPoint;
    private void Start()
    {
        LevelManager.Instance.g_LobbySceneTransform.gameObject.SetActive(false);
        LevelSceneManager.Instance.g_BackgroundMusic.enabled = false;
        CameraMove.Instance.m_SyncHeight = true;
        CameraMove.Instance.m_CameraTarget = m_SceneCamreaTargetPoint;
        CameraMove.Instance.m_Offset = Vector3.zero;
    }
}
