using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Debug switches, the game's shared random source, the cause and level of the last failure that
/// remarks remember, and the calls that end the game, resume it or quit to the menu.
/// </summary>
public static class Debug
{
    public static Random Random = new Random();
    /// <summary>
    /// Debug mode: effect zones are drawn and a new save slot holds every level layout.
    /// </summary>
    public static bool Enabled;
    /// <summary>
    /// Draws the outlines of the physics fixtures over the level.
    /// </summary>
    public static bool ShowPhysics;
    public static EventKind LastEvent = EventKind.None;
    public static int LastLevel = -1;
    private static PlatformerGame game;

    public static void SetGame(PlatformerGame value)
    {
        game = value;
    }

    public static void ExitGame()
    {
        game.Exit();
    }

    public static void ResumeGame()
    {
        game.Screens.ResumeGame();
    }

    public static void QuitToMenu()
    {
        game.Screens.QuitToMenu();
    }

    /// <summary>
    /// The window's client area on the desktop; X and Y are the window position.
    /// </summary>
    public static Rectangle GetWindowBounds()
    {
        if (game == null)
        {
            return Rectangle.Empty;
        }
        return game.Window.ClientBounds;
    }
}
