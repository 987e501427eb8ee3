using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// Marks the test classes that share the one running game: put [Collection("Game")] on a class and
/// take a GameFixture in its constructor.
/// </summary>
[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<GameFixture>
{
}

/// <summary>
/// The game as the program starts it (window, Display, Textures, Features, sounds, main menu),
/// created on one dedicated thread that owns it and its GL context, with a temporary save folder.
/// Every test body that touches the game, fonts, textures or levels runs on that thread through
/// Run; the frame helpers below must be called from inside Run.
/// </summary>
public sealed class GameFixture : IDisposable
{
    private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
    private readonly Thread thread;
    private TimeSpan total;

    public PlatformerGame Game { get; private set; }

    /// <summary>
    /// The save folder of this test run (Storage.FolderVariable points at it).
    /// </summary>
    public string SaveFolder { get; }

    public GameFixture()
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveFolder);
        Environment.SetEnvironmentVariable(Storage.FolderVariable, SaveFolder);
        thread = new Thread(Loop);
        thread.IsBackground = true;
        thread.Start();
        Run(() =>
        {
            Game = new PlatformerGame();
            Game.RunOneFrame();
        });
    }

    private void Loop()
    {
        foreach (Action action in work.GetConsumingEnumerable())
        {
            action();
        }
    }

    /// <summary>
    /// Runs the body on the game's thread and waits for it; an exception (a failed assertion)
    /// is thrown again here.
    /// </summary>
    public void Run(Action body)
    {
        ExceptionDispatchInfo failure = null;
        using ManualResetEventSlim done = new ManualResetEventSlim();
        work.Add(() =>
        {
            try
            {
                body();
            }
            catch (Exception exception)
            {
                failure = ExceptionDispatchInfo.Capture(exception);
            }
            finally
            {
                done.Set();
            }
        });
        done.Wait();
        failure?.Throw();
    }

    /// <summary>
    /// Throws away every save file and starts over on a new main menu, as the program starts.
    /// </summary>
    public void Restart()
    {
        foreach (string file in Directory.GetFiles(SaveFolder))
        {
            File.Delete(file);
        }
        Game.ShowMainMenu();
    }

    /// <summary>
    /// One frame of the screens (update, then draw) with this input; seconds is the frame time.
    /// </summary>
    public void Frame(InputState input, double seconds = 1.0 / 60.0)
    {
        TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
        total += elapsed;
        GameTime time = new GameTime(total, elapsed);
        Game.Screens.Update(time, input);
        Game.Screens.Draw(time);
    }

    /// <summary>
    /// Several frames with no input.
    /// </summary>
    public void Frames(int count, double seconds = 1.0 / 60.0)
    {
        for (int i = 0; i < count; i++)
        {
            Frame(Idle(), seconds);
        }
    }

    /// <summary>
    /// Input with the given keys and mouse: now and before are the keys held this frame and the
    /// frame before; the left button is down now and before as given.
    /// </summary>
    public static InputState Input(Keys[] now, Keys[] before, Point mouse, bool buttonNow, bool buttonBefore)
    {
        return new InputState(new KeyboardState(now), new KeyboardState(before), Mouse(mouse, buttonNow), Mouse(mouse, buttonBefore));
    }

    /// <summary>
    /// No key and no button.
    /// </summary>
    public static InputState Idle()
    {
        return Input(new Keys[0], new Keys[0], Point.Zero, false, false);
    }

    /// <summary>
    /// The keys went down this frame.
    /// </summary>
    public static InputState Press(params Keys[] keys)
    {
        return Input(keys, new Keys[0], Point.Zero, false, false);
    }

    /// <summary>
    /// The keys were down the frame before too.
    /// </summary>
    public static InputState Hold(params Keys[] keys)
    {
        return Input(keys, keys, Point.Zero, false, false);
    }

    /// <summary>
    /// The left button went down at the point this frame.
    /// </summary>
    public static InputState Click(Point at)
    {
        return Input(new Keys[0], new Keys[0], at, true, false);
    }

    private static MouseState Mouse(Point at, bool pressed)
    {
        ButtonState left = pressed ? ButtonState.Pressed : ButtonState.Released;
        return new MouseState(at.X, at.Y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
    }

    public void Dispose()
    {
        Run(() => Game.Dispose());
        work.CompleteAdding();
        thread.Join();
        try
        {
            Directory.Delete(SaveFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
