using Assets.BelnoFen.GameEngine.Common.Logging;
using UnityEngine;

/// <summary>
/// The game's global services: its logger, and whether the main menu is the loaded scene.
/// </summary>
public static class Global
{
    public static readonly Logger Logger = new Logger();

    public static bool IsMainMenu
    {
        get { return Application.loadedLevelName == "MainMenu"; }
    }
}
