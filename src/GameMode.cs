/// <summary>
/// A championship goes on from race to race; a battle race returns to the main menu.
/// </summary>
public enum GameMode
{
    CHAMPIONSHIP,
    BATTLE
}
