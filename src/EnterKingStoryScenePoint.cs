/*
 * Trigger that, when an object tagged "PlayerController" enters during Defense mode, starts
 * LevelManager's king-story transition and then destroys itself so it fires at most once.
 */
using UnityEngine;

public class EnterKingStoryScenePoint : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag != "PlayerController")
        {
            return;
        }
        if (LevelManager.Instance.g_CurrentOperationMode != OperationMode.Defense)
        {
            return;
        }
        LevelManager.Instance.OnKingEnterKingStoryLobbyDoor();
        Destroy(gameObject);
    }
}
