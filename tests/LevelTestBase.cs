using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Builds levels and steps them at 60 frames a second with keys held, as the game screen does;
/// shared by the level and dialogue tests.
/// </summary>
public abstract class LevelTestBase
{
    protected const double Step = 1.0 / 60.0;
    protected readonly GameFixture game;
    private Keys[] held = new Keys[0];

    protected LevelTestBase(GameFixture game)
    {
        this.game = game;
    }

    protected static Level Make(Type type, int attempt = 0, int stage = 0, EventKind cause = EventKind.None)
    {
        return (Level)Activator.CreateInstance(type, 0, "name", attempt, stage, cause);
    }

    protected static Keys Key(InputMode mode)
    {
        return KeyUtil.GetActiveKey(mode);
    }

    /// <summary>
    /// Puts the player's upper body at a display point, at rest.
    /// </summary>
    protected static void Place(Actor player, Vector2 top)
    {
        Vector2 offset = player.GetBottomBody().GetPosition() - player.GetTopBody().GetPosition();
        foreach (Body body in new[] { player.GetTopBody(), player.GetBottomBody() })
        {
            body.SetPosition(Coords.ToSimulation(top) + (body == player.GetBottomBody() ? offset : Vector2.Zero));
            body.LinearVelocity = Vector2.Zero;
            body.AngularVelocity = 0f;
        }
    }

    /// <summary>
    /// One frame with the keys held (pressed on the first frame they are held).
    /// </summary>
    protected void Frame(Level level, Keys[] keys)
    {
        level.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(Step)), GameFixture.Input(keys, this.held, Point.Zero, false, false));
        this.held = keys;
        FrameworkDispatcher.Update();
    }

    protected void Run(Level level, double seconds, params Keys[] keys)
    {
        for (int i = 0; i < Math.Round(seconds / Step); i++)
        {
            this.Frame(level, keys);
        }
    }

    /// <summary>
    /// Skips the title card with a key and waits for the door to open.
    /// </summary>
    protected Level Open(Level level)
    {
        this.Run(level, Step, Keys.Enter);
        this.Run(level, 1.5);
        return level;
    }
}
