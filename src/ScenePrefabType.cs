/// <summary>
/// The value indexes LevelSceneManager.m_ScenePrefabs.
/// </summary>
public enum ScenePrefabType
{
    Lobby,
    KingStoryLobby,
}
