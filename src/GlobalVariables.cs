/// <summary>
/// Values handed from one scene to the next.
/// </summary>
public static class GlobalVariables
{
    // The scene the player came from, e.g. "LogoScene" on the first arrival at the main menu.
    public static string fromScene;
    // The scene that SwitchScene's loader opens.
    public static string switchSceneName;
}
