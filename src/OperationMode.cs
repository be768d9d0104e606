/// <summary>
/// Attack: the player is the killer. Defense: the player is the king.
/// </summary>
public enum OperationMode
{
    Attack,
    Defense,
}
