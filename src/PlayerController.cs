/// <summary>
/// Who a character is; the value indexes the prefab arrays of the jail, army and death scenes.
/// </summary>
public enum PlayerController
{
    BlackKiller,
    YellowKiller,
    Clown,
    Woman,
    GreenDrinkSteward,
}
