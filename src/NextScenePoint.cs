/*
 * When the player-tagged object passes, adds the next scenery chunk. The King story lobby is
 * chosen when the mode is Defense with health at 50 or below, or when both sliders are hidden and
 * the play menu no longer exists. Otherwise an ordinary lobby is added. The point then destroys
 * itself so it fires once.
 */
using UnityEngine;

public class NextScenePoint : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag != "PlayerController")
        {
            return;
        }
        if (LevelManager.Instance.g_CurrentOperationMode == OperationMode.Defense && LevelManager.Instance.m_HealthSlider.value <= 50)
        {
            LevelSceneManager.Instance.CreateNextScene(ScenePrefabType.KingStoryLobby);
        }
        else if (!LevelManager.Instance.m_HealthSlider.gameObject.activeSelf && !LevelManager.Instance.m_AttackSlider.gameObject.activeSelf && PlayUIGroup.Instance == null)
        {
            LevelSceneManager.Instance.CreateNextScene(ScenePrefabType.KingStoryLobby);
        }
        else
        {
            LevelSceneManager.Instance.CreateNextScene(ScenePrefabType.Lobby);
        }
        Destroy(gameObject);
    }
}
