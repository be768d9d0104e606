/// <summary>
/// Where the assassination is playing: the lobby, or the jail cutscene.
/// </summary>
public enum GameScene
{
    Lobby,
    Jail,
}
