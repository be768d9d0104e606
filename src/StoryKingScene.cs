/*
 * Sets up the king story cutscene. Start hides the lobby, disables background music, and points
 * the camera at the first king with a height offset of 29.8 and no offset. AFUNC_ChangeScene2
 * starts a black colour transition and swaps to the second king 1 second later.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StoryKingScene : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Scene1_KingController;
    [SerializeField]
    private GameObject m_Scene2_KingController;
    void Start()
    {
        LevelManager.Instance.g_LobbySceneTransform.gameObject.SetActive(false);
        LevelSceneManager.Instance.g_BackgroundMusic.enabled = false;
        CameraMove.Instance.m_HeightOffset = 29.8f;
        CameraMove.Instance.m_CameraTarget = m_Scene1_KingController;
        CameraMove.Instance.m_Offset = Vector3.zero;
    }

    public void AFUNC_ChangeScene2()
    {
        ColourBackground.Instance.Show(Color.black, 0.1f, 1.5f);
        // The swap waits 1 second, so the camera target and the active kings change after the
        // black colour has started.
        Invoke("INVOKE_AFUNC_ChangeScene2", 1);
    }

    void INVOKE_AFUNC_ChangeScene2()
    {
        CameraMove.Instance.m_CameraTarget = m_Scene2_KingController;
        m_Scene1_KingController.SetActive(false);
        m_Scene2_KingController.SetActive(true);
    }
}
