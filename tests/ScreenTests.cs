/*
 * These tests drive one running game, shared through a fixture, by feeding it a frame of made-up
 * mouse or keyboard input at a time. After each frame they check which screen the manager shows,
 * the level's state, the files saved and the key bindings. Each test runs its body through fx.Run
 * and calls fx.Restart first, so it starts at the main menu. Helpers turn button and row indices
 * into click points, and advance a level until it is replaced. The "Game" collection makes xUnit
 * run these tests one after another, never in parallel.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The screens driven through the screen manager as a player would: clicks on the menus, keys in
/// the game.
/// </summary>
[Collection("Game")]
public sealed class ScreenTests
{
    /// <summary>
    /// Fixture shared by every test in the collection: the game, input builders, the save folder
    /// and frame stepping.
    /// </summary>
    private readonly GameFixture fx;

    public ScreenTests(GameFixture fixture)
    {
        fx = fixture;
    }

    /// <summary>
    /// The main menu's buttons (Start, Options, Credits, Exit): 168x42 each, stacked and centred
    /// on (250, 225).
    /// </summary>
    private static Point MenuButton(int index)
    {
        // The four 42-high buttons span 168 px around y 225, so the stack's top is 225 - 84 = 141;
        // adding 21 aims at a button's middle. Index 0 gives y 162, index 3 gives y 288.
        return new Point(250, 141 + 42 * index + 21);
    }

    /// <summary>
    /// A row of the options screen, a line of the menu font each from (125, 175): 0 sound,
    /// 1 music, 8 Close, 9 Exit (pause form only).
    /// </summary>
    private static Point OptionsRow(int row)
    {
        // Row height comes from the menu font, so click points follow the font's line spacing.
        int height = Textures.Fonts[FontKey.Menu].LineSpacing;
        // Rows 8 and up (Close, Exit) are clicked at the centre x, setting rows just inside the
        // left edge at 125.
        int x = row >= 8 ? 250 : 130;
        return new Point(x, 175 + row * height + height / 2);
    }

    private ScreenManager Screens
    {
        get { return fx.Game.Screens; }
    }

    private void StartGame()
    {
        // A single frame with the click is enough to switch to the game screen.
        fx.Frame(GameFixture.Click(MenuButton(0)));
        Assert.Equal(ScreenFactory.Game, Screens.GetCurrentScreen());
    }

    private void FinishLevel()
    {
        // Forces the current level to close. The loop then runs idle frames until the game screen
        // is gone or holds a different level object. The 600-frame cap ends a stuck transition so
        // the caller's asserts fail instead of hanging.
        Screens.GetGameScreen().GetLevel().ChangeState(LevelMode.Closing);
        Level level = Screens.GetGameScreen().GetLevel();
        for (int i = 0; i < 600 && Screens.GetGameScreen() != null && Screens.GetGameScreen().GetLevel() == level; i++)
        {
            fx.Frame(GameFixture.Idle());
        }
    }

    [Fact]
    public void StartShowsTheMainMenuInA500Window()
    {
        fx.Run(() =>
        {
            fx.Restart();
            // One idle frame lets the manager put up its first screen.
            fx.Frame(GameFixture.Idle());
            Assert.Equal(ScreenFactory.MainMenu, Screens.GetCurrentScreen());
            Assert.Equal(new Rectangle(0, 0, 500, 500), Display.Viewport.Bounds);
            Assert.Null(Screens.GetGameScreen());
            // The hint is drawn in the bottom-right corner, above y 448.
            Color[] pixels = new Color[500 * 500];
            // Draws the manager into an off-screen 500x500 target and reads back its pixels.
            using (RenderTarget2D target = new RenderTarget2D(Display.GraphicsDevice, 500, 500))
            {
                Display.GraphicsDevice.SetRenderTarget(target);
                Screens.Draw(new GameTime());
                Display.GraphicsDevice.SetRenderTarget(null);
                target.GetData(pixels);
            }
            // Passes if any pixel in x 450–499, y 400–447 differs from the colour at (10, 490),
            // which is taken as the background.
            Assert.Contains(Enumerable.Range(400, 48).SelectMany(y => Enumerable.Range(450, 50).Select(x => pixels[y * 500 + x])), c => c != pixels[490 * 500 + 10]);
        });
    }

    [Fact]
    public void StartBuildsTheSlotsCurrentLevelAndSavesTheSlot()
    {
        fx.Run(() =>
        {
            fx.Restart();
            StartGame();
            GameScreen game = Screens.GetGameScreen();
            Assert.IsType<IntroLevel>(game.GetLevel());
            Assert.Equal(LevelMode.Intro, game.GetLevel().GetState());
            // Starting writes exactly one file, the slot's save.
            Assert.Single(Directory.GetFiles(fx.SaveFolder));
            Assert.Equal(Keys.Left, KeyUtil.GetActiveKey(InputMode.Left));
            // Space during the intro moves the level on to Opening.
            fx.Frame(GameFixture.Press(Keys.Space));
            Assert.Equal(LevelMode.Opening, game.GetLevel().GetState());
        });
    }

    [Fact]
    public void OptionsChangeTheVolumeAndSaveIt()
    {
        fx.Run(() =>
        {
            fx.Restart();
            // A known starting volume: one click on row 0 here takes it from 0.5 to 0.6.
            Features.SoundVolume = 0.5f;
            fx.Frame(GameFixture.Click(MenuButton(1)));
            Assert.Equal(ScreenFactory.Options, Screens.GetCurrentScreen());
            fx.Frame(GameFixture.Click(OptionsRow(0)));
            fx.Frame(GameFixture.Click(OptionsRow(8)));
            Assert.Equal(ScreenFactory.MainMenu, Screens.GetCurrentScreen());
            Assert.Equal(0.6f, Features.SoundVolume, 3);
            // Overwriting the volume in memory and reloading brings back 0.6, which shows the
            // click saved it.
            Features.SoundVolume = 0.1f;
            Features.Load();
            Assert.Equal(0.6f, Features.SoundVolume, 3);
        });
    }

    [Fact]
    public void CreditsOpenAndAKeyGoesBack()
    {
        fx.Run(() =>
        {
            fx.Restart();
            fx.Frame(GameFixture.Click(MenuButton(2)));
            Assert.Equal(ScreenFactory.Credits, Screens.GetCurrentScreen());
            // An idle frame leaves Credits up; only a key press goes back.
            fx.Frame(GameFixture.Idle());
            Assert.Equal(ScreenFactory.Credits, Screens.GetCurrentScreen());
            fx.Frame(GameFixture.Press(Keys.Enter));
            Assert.Equal(ScreenFactory.MainMenu, Screens.GetCurrentScreen());
        });
    }

    [Fact]
    public void ExitEndsTheGame()
    {
        fx.Run(() =>
        {
            fx.Restart();
            int exits = 0;
            // Counts the exit request and cancels it, so the shared game keeps running for later
            // tests.
            EventHandler<ExitingEventArgs> count = (sender, args) => { exits++; args.Cancel = true; };
            fx.Game.Exiting += count;
            try
            {
                fx.Frame(GameFixture.Click(MenuButton(3)));
                // An extra frame runs after the click before the count is checked.
                fx.Game.RunOneFrame();
            }
            finally
            {
                // Removing the handler in finally keeps it off the shared game even when a frame
                // throws.
                fx.Game.Exiting -= count;
            }
            Assert.Equal(1, exits);
        });
    }

    [Fact]
    public void EscPausesCloseResumesAndExitQuitsToTheMenu()
    {
        fx.Run(() =>
        {
            fx.Restart();
            StartGame();
            GameScreen game = Screens.GetGameScreen();
            fx.Frame(GameFixture.Press(Keys.Escape));
            Assert.True(game.IsPaused());
            // While paused, Space does not advance the intro.
            fx.Frame(GameFixture.Press(Keys.Space));
            Assert.Equal(LevelMode.Intro, game.GetLevel().GetState());
            // Row 8 (Close) resumes the same game.
            fx.Frame(GameFixture.Click(OptionsRow(8)));
            Assert.False(game.IsPaused());
            Assert.Equal(ScreenFactory.Game, Screens.GetCurrentScreen());
            fx.Frame(GameFixture.Press(Keys.Escape));
            // Row 9 (Exit) exists only in the pause form; it returns to the main menu and drops
            // the game screen.
            fx.Frame(GameFixture.Click(OptionsRow(9)));
            Assert.Equal(ScreenFactory.MainMenu, Screens.GetCurrentScreen());
            Assert.Null(Screens.GetGameScreen());
        });
    }

    [Fact]
    public void ADeathBringsTheLevelBackWithTheNextAttemptAndItsCause()
    {
        fx.Run(() =>
        {
            fx.Restart();
            StartGame();
            GameScreen game = Screens.GetGameScreen();
            Level first = game.GetLevel();
            // Schedules a level change with cause Killed; the next frame puts the level in Dead.
            first.ScheduleLevelChange(0, EventKind.Killed);
            fx.Frame(GameFixture.Idle());
            Assert.Equal(LevelMode.Dead, first.GetState());
            // Seventy frames let the death run its course and the level be rebuilt.
            fx.Frames(70);
            Assert.NotSame(first, game.GetLevel());
            Assert.IsType<IntroLevel>(game.GetLevel());
            Assert.Equal(1, game.GetAttempt());
            // The rebuilt level carries the cause of death as its save data.
            Assert.Equal(EventKind.Killed, game.GetLevel().GetSaveData());
        });
    }

    [Fact]
    public void AFinishedLevelIsSavedAndStartingAgainResumesThere()
    {
        fx.Run(() =>
        {
            fx.Restart();
            StartGame();
            FinishLevel();
            Assert.IsType<FirstLevel>(Screens.GetGameScreen().GetLevel());
            // A fresh profile read for the slot shows index 1, so finishing saved the progress.
            Assert.Equal(1, new ControlProfile(GameScreen.Slot).GetIndex());
            // Quits to the menu through pause, then starts again from the same slot.
            fx.Frame(GameFixture.Press(Keys.Escape));
            fx.Frame(GameFixture.Click(OptionsRow(9)));
            StartGame();
            Assert.IsType<FirstLevel>(Screens.GetGameScreen().GetLevel());
        });
    }

    [Fact]
    public void AfterTheLastLevelTheCreditsShow()
    {
        fx.Run(() =>
        {
            fx.Restart();
            ControlProfile profile = new ControlProfile(GameScreen.Slot);
            // Moves the profile to its last index and saves it, so Start builds the final level.
            while (!profile.IsLastIndex())
            {
                profile.SetIndex(profile.GetIndex() + 1);
            }
            profile.Save();
            StartGame();
            Assert.IsType<FinalLevel>(Screens.GetGameScreen().GetLevel());
            FinishLevel();
            // Finishing the final level shows the credits and drops the game screen.
            Assert.Equal(ScreenFactory.Credits, Screens.GetCurrentScreen());
            Assert.Null(Screens.GetGameScreen());
        });
    }

    [Fact]
    public void AKeyPromptBindsAFreeKeyAndRefusesAReservedOne()
    {
        fx.Run(() =>
        {
            fx.Restart();
            StartGame();
            Level level = Screens.GetGameScreen().GetLevel();
            // One 1/60 s frame time, passed straight to the prompt's updates rather than through
            // fx.Frame.
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));
            try
            {
                DialogueBuilder prompt = new DialogueBuilder(level);
                prompt.ShowMessage(new Dialogue(200, Localizer.GetString(1), InputMode.Jump));
                // Escape is refused: Jump keeps Up and the prompt stays open.
                prompt.Update(time, GameFixture.Press(Keys.Escape));
                Assert.Equal(Keys.Up, KeyUtil.GetPrimaryKey(InputMode.Jump));
                Assert.False(prompt.isIdle);
                prompt = new DialogueBuilder(level);
                prompt.ShowMessage(new Dialogue(200, Localizer.GetString(1), InputMode.Jump));
                // X is pressed, held for two frames, then Z is pressed. X ends up bound to Jump
                // and the prompt is idle.
                prompt.Update(time, GameFixture.Press(Keys.X));
                prompt.Update(time, GameFixture.Hold(Keys.X));
                prompt.Update(time, GameFixture.Hold(Keys.X));
                prompt.Update(time, GameFixture.Press(Keys.Z));
                Assert.Equal(Keys.X, KeyUtil.GetPrimaryKey(InputMode.Jump));
                Assert.True(prompt.isIdle);
            }
            finally
            {
                // Restores Up for Jump so later tests on the shared game see the usual binding.
                KeyUtil.SetPrimaryBinding(InputMode.Jump, Keys.Up);
            }
        });
    }
}
