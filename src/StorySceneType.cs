/// <summary>
/// The value indexes LevelSceneManager.m_StorySceneObjects.
/// </summary>
public enum StorySceneType
{
    King,
    Love,
    WC,
}
