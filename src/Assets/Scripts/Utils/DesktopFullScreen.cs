using UnityEngine;

/// <summary>Switches the game window between full screen and windowed, as the player's setting says.</summary>
public static class DesktopFullScreen
{
    public static void DoScreenSwitch(bool isFullScreen)
    {
        Screen.fullScreen = isFullScreen;
    }
}
