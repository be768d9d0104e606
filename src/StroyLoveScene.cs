/*
 * Sets up the story scene when it starts. It hides the lobby, silences the level's background
 * music, and points the shared CameraMove at this scene's target with height sync on and zero
 * offset. It then picks a head sprite from the current health slider value.
 */
using UnityEngine;

public class StroyLoveScene : MonoBehaviour {
    [SerializeField]
    private GameObject m_SceneCamreaTargetPoint;
    [SerializeField]
    private SpriteRenderer m_HeadSpriteRenderer;
    [SerializeField]
    private Sprite[] m_HeadAgeSprites;
    // Use this for initialization
    private void Start () {
        //关闭大厅
        LevelManager.Instance.g_LobbySceneTransform.gameObject.SetActive (false);
        //关闭游戏背景音乐
        LevelSceneManager.Instance.g_BackgroundMusic.enabled = false;
        // 同步y轴坐标
        CameraMove.Instance.m_SyncHeight = true;
        // 设置摄像机跟踪目标
        CameraMove.Instance.m_CameraTarget = m_SceneCamreaTargetPoint;
        // 设置摄像机偏移
        CameraMove.Instance.m_Offset = Vector3.zero;

        // 设置头的样子
        float health = LevelManager.Instance.m_HealthSlider.value;
        // Health is split into quarters that pick one of four head sprites; 60 falls in 50–75 and
        // uses index 2. Values below 0 or above 100 keep the existing sprite, and the array needs
        // at least four entries.
        if (health >= 0 && health < 25) {
            m_HeadSpriteRenderer.sprite = m_HeadAgeSprites[0];
        } else if (health >= 25 && health < 50) {
            m_HeadSpriteRenderer.sprite = m_HeadAgeSprites[1];
        } else if (health >= 50 && health < 75) {
            m_HeadSpriteRenderer.sprite = m_HeadAgeSprites[2];
        } else if (health >= 75 && health <= 100) {
            m_HeadSpriteRenderer.sprite = m_HeadAgeSprites[3];
        }
    }
}
