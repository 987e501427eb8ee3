/*
 * Exercises whole levels and their parts: each test builds a level type with Make, skips its title
 * card with Open, and steps it with Run, so every frame feeds held keys into Level.Update before
 * the test checks state, player position, or private lists read by reflection. Place sets the
 * player at a chosen spot at rest, so each check starts from known ground. Tests that change
 * shared game state set it back before they end, because the Game collection shares one running
 * game. The animation, patrol and track tests build their objects directly rather than through a
 * level.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The levels as the game plays them: built, opened, stepped at 60 frames a second with keys held,
/// and the level objects (door, lever, platforms, spinner, cannon, animations) they rest on.
/// </summary>
[Collection("Game")]
public sealed class LevelTests : LevelTestBase
{
    public LevelTests(GameFixture game)
        : base(game)
    {
    }

    /// <summary>
    /// The player is in play: Playing, or Leaving once a flagged line has been shown.
    /// </summary>
    private static bool Playing(Level level)
    {
        // Both checks are needed: a level can stay in Playing or Leaving after the player has been
        // taken out of play.
        return (level.GetState() == LevelMode.Playing || level.GetState() == LevelMode.Leaving) && level.GetPlayer().IsActive();
    }

    private static Vector2 Top(Level level)
    {
        // Display coordinates of the upper body, the point that Place also works with.
        return Coords.ToDisplay(level.GetPlayer().GetTopBody().GetPosition());
    }

    /// <summary>
    /// Stands the player beside GameLevel's lever (on the floor at x 250), turns it and presses
    /// Use.
    /// </summary>
    private void Pull(Level level, int side, InputMode facing)
    {
        // For example, side 19 puts the player's upper body at (269, 406) and side -18 puts it at
        // (232, 406), one on each side of the lever.
        Place(level.GetPlayer(), new Vector2(250 + side, 406));
        // One frame with the direction key held sets which way the player faces before Use is
        // pressed.
        this.Run(level, Step, Key(facing));
        // Use is held for 0.2 s, which is 12 frames. Frame passes the previous frame's keys as
        // held, so Use counts as pressed only on the first of those frames.
        this.Run(level, 0.2, Key(InputMode.Use));
    }

    private static T Field<T>(Level level, string name)
    {
        // The field is looked up on Level itself, not on the runtime subclass, so it must be
        // declared on Level. An unknown name makes GetField return null, and GetValue then throws
        // a NullReferenceException.
        return (T)typeof(Level).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level);
    }

    public static IEnumerable<object[]> Levels()
    {
        // The three levels with 3 stages give 9 rows and the other nine give 1 each, so the theory
        // runs 18 cases.
        foreach (Type type in new[] { typeof(GameLevel), typeof(IntroLevel), typeof(FirstLevel), typeof(SecondLevel), typeof(ForestLevel), typeof(CaveLevel), typeof(BridgeLevel), typeof(PuzzleLevel), typeof(FinalLevel), typeof(BonusStage), typeof(PuzzleStage), typeof(TutorialStage) })
        {
            // Only these three levels lay out their stages differently.
            int stages = type == typeof(IntroLevel) || type == typeof(FirstLevel) || type == typeof(SecondLevel) ? 3 : 1;
            for (int stage = 0; stage < stages; stage++)
            {
                yield return new object[] { type, stage };
            }
        }
    }

    [Theory]
    [MemberData(nameof(Levels))]
    public void EveryLevelOpensPlaysAndDraws(Type type, int stage)
    {
        this.game.Run(() =>
        {
            // Each case is built three times with attempt 0, 1 and 2 and cause Fell, so any layout
            // that depends on the attempt number is also opened.
            foreach (int attempt in new[] { 0, 1, 2 })
            {
                Level level = this.Open(Make(type, attempt, stage, EventKind.Fell));
                // Two idle seconds let the opening finish. Then 0.2 s of Right shows the player
                // still responds and is still in play.
                this.Run(level, 2.0);
                this.Run(level, 0.2, Key(InputMode.Right));
                Assert.True(Playing(level));
                Display.GraphicsDevice.Clear(Color.Black);
                // Drawing must complete on a cleared screen; no pixels are checked.
                level.Draw(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(Step)), Display.SpriteBatch);
                // Entities are reset before the next attempt builds a fresh level.
                level.ResetEntities();
            }
            // This static flag is set back to false so it does not carry into later tests.
            KeyUtil.useAlternate = false;
        });
    }

    [Fact]
    public void DoorOpensThePlayerAppearsAtItAndRolls()
    {
        this.game.Run(() =>
        {
            Level level = Make(typeof(IntroLevel));
            // With no key held, one second passes and the level stays on its title card.
            this.Run(level, 1.0);
            Assert.Equal(LevelMode.Intro, level.GetState());
            // A single Enter frame is enough to move the level to Opening, while the curtain is
            // still running.
            this.Run(level, Step, Keys.Enter);
            Assert.Equal(LevelMode.Opening, level.GetState());
            Assert.False(level.GetCurtain().IsDone());
            this.Run(level, 1.0);
            Assert.True(Playing(level));
            // One second later the player has appeared at the door: upper body within 240–260 x
            // and 120–130 y.
            Assert.InRange(Top(level).X, 240f, 260f);
            Assert.InRange(Top(level).Y, 120f, 130f);
            this.Run(level, 1.0, Key(InputMode.Right));
            Assert.True(Top(level).X > 300f);
        });
    }

    /// <summary>
    /// The lever pulls from its right zone when the player faces left, and from its left zone when
    /// it faces right; then walking into the open door finishes the level.
    /// </summary>
    [Theory]
    [InlineData(19, InputMode.Left, true)]
    [InlineData(-18, InputMode.Right, true)]
    [InlineData(19, InputMode.Right, false)]
    [InlineData(-18, InputMode.Left, false)]
    public void LeverPullsOnlyFromTheSideThePlayerFaces(int side, InputMode facing, bool pulls)
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            this.Pull(level, side, facing);
            // A pull shows as a curtain that is running again. When the player faces away from the
            // lever, the curtain stays done.
            Assert.Equal(pulls, !level.GetCurtain().IsDone());
            this.Run(level, 3.0);
            // After 3 s the player is dropped at the door (250, 61). Only a pulled lever leads to
            // a pending finish and the Closing state.
            Place(level.GetPlayer(), new Vector2(250, 61));
            this.Run(level, 2.0);
            Assert.Equal(pulls, level.IsFinishPending());
            Assert.Equal(pulls ? LevelMode.Closing : LevelMode.Leaving, level.GetState());
        });
    }

    [Theory]
    [InlineData(-60, InputMode.Right)]
    [InlineData(60, InputMode.Left)]
    public void WalkingIntoTheOpenDoorFinishesTheLevelWhicheverWayThePlayerFaces(int from, InputMode walk)
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(IntroLevel)));
            // The curtain is opened directly, with no lever, so only the walk decides the finish.
            level.GetCurtain().Open();
            Place(level.GetPlayer(), new Vector2(250 + from, 126));
            // Standing 60 px away for half a second must not trigger a finish.
            this.Run(level, 0.5);
            Assert.False(level.IsFinishPending());
            this.Run(level, 1.5, Key(walk));
            // Walking into the door leaves the player crashed, whether it comes from the left or
            // the right. One more idle second then brings Closing.
            Assert.True(level.GetPlayer().IsCrashed());
            this.Run(level, 1.0);
            Assert.Equal(LevelMode.Closing, level.GetState());
            Assert.True(level.IsFinishPending());
        });
    }

    [Fact]
    public void OneWayPlatformLetsTheWheelUpAndHoldsIt()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(FirstLevel)));
            Place(level.GetPlayer(), new Vector2(400, 406));
            this.Run(level, 0.5);
            // Holding Jump for 1.5 s from (400, 406) must leave the wheel's centre at 390–396 px.
            // That means it rose through the platform and stayed on top.
            this.Run(level, 1.5, Key(InputMode.Jump));
            Assert.InRange(Coords.ToDisplay(level.GetPlayer().GetBottomBody().GetPosition()).Y, 390f, 396f);
            Assert.True(Playing(level));
        });
    }

    [Fact]
    public void SinkingPlatformSinksUnderALanding()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            Hazard sinking = Field<List<Hazard>>(level, "Hazards").Find(h => h.GetType().Name == "DropPlatformActor");
            // The player is dropped from (81, 30) onto the sinking platform. After 1 s the
            // platform must be below 120 and the player still alive.
            Place(level.GetPlayer(), new Vector2(81, 30));
            this.Run(level, 1.0);
            Assert.True(sinking.GetPosition().Y > 120f);
            Assert.NotEqual(LevelMode.Dead, level.GetState());
        });
    }

    [Fact]
    public void ScreenDropFloorSinksAndGrowsTheWindow()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(BridgeLevel)));
            Place(level.GetPlayer(), new Vector2(150, 366));
            this.Run(level, 1.0);
            // The sinking floor grows the window's height into 505–530, and the graphics viewport
            // must match it.
            Assert.InRange(level.GetScreenBounds().Height, 505, 530);
            Assert.Equal(level.GetScreenBounds().Height, Display.Viewport.Height);
            Assert.True(Playing(level));
            // The display is set back to 500 × 500 for the tests that follow.
            Display.SetSize(500, 500);
        });
    }

    [Fact]
    public void CarriedPlatformsKeepTheirPlaceOnTheDesktopOnceTheLeverIsPulled()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            Hazard carried = Field<List<Hazard>>(level, "Hazards")[0];
            Point window = this.game.Game.Window.Position;
            // Before the lever is pulled, moving the window 30 px right leaves the first hazard at
            // x 400.
            this.game.Game.Window.Position = window + new Point(30, 0);
            this.Run(level, Step);
            Assert.Equal(400f, carried.GetPosition().X, 1);
            this.game.Game.Window.Position = window;
            this.Pull(level, 19, InputMode.Left);
            // After the pull, the same 30 px move shifts it to 370, keeping its place on the
            // desktop. The window is put back after each step.
            this.game.Game.Window.Position = window + new Point(30, 0);
            this.Run(level, Step);
            this.game.Game.Window.Position = window;
            Assert.Equal(370f, carried.GetPosition().X, 1);
        });
    }

    [Fact]
    public void StaticPlatformHoldsThePlayer()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            // The platform is added straight into the level's world, under the spot where the
            // player is dropped.
            new StaticPlatform(level.GetWorld(), new Vector2(20, 300), new Vector2(20, 20), 2);
            Place(level.GetPlayer(), new Vector2(20, 206));
            this.Run(level, 1.0);
            Assert.InRange(Top(level).Y, 244f, 248f);
            Assert.True(Playing(level));
        });
    }

    [Fact]
    public void LevelSelectDoorTakesThePlayerInOnlyOnceOpen()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            // The door type is created by name through reflection, with its point, the level, the
            // index 4 and a label.
            StateMachine door = (StateMachine)Activator.CreateInstance(typeof(Level).Assembly.GetType("SignPost"), new Point(300, 105), level, 4, "#1");
            Place(level.GetPlayer(), new Vector2(300, 61));
            // A closed door refuses the player. Once open, it takes the player and writes its
            // index, 4, into the level's private SelectedIndex.
            Assert.False(door.HandleCollisionWith(level.GetPlayer()));
            door.Open();
            Assert.True(door.HandleCollisionWith(level.GetPlayer()));
            Assert.Equal(4, Field<int>(level, "SelectedIndex"));
            Display.SpriteBatch.Begin();
            door.Draw(Display.SpriteBatch);
            Display.SpriteBatch.End();
        });
    }

    [Fact]
    public void SpinnerPatrolsItsBoundsAndKillsOnlyOutOfAlarm()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(ForestLevel)));
            SpinnerEnemy spinner = Field<List<SpinnerEnemy>>(level, "Entities")[0];
            float min = float.MaxValue, max = float.MinValue;
            // 600 frames are 10 s. The spinner's upper-body x must sweep from 200–240 up to
            // 410–450.
            for (int i = 0; i < 600; i++)
            {
                this.Run(level, Step);
                float x = Coords.ToDisplay(spinner.GetTopBody().GetPosition()).X;
                min = Math.Min(min, x);
                max = Math.Max(max, x);
            }
            Assert.InRange(min, 200f, 240f);
            Assert.InRange(max, 410f, 450f);
            // The private motionBeep sound plays while the spinner moves.
            SoundEffectInstance beep = (SoundEffectInstance)typeof(SpinnerEnemy).GetField("motionBeep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spinner);
            Assert.Equal(SoundState.Playing, beep.State);
            // Setting Features.agl for a single frame stops the beep. The flag is cleared again at
            // once so it does not leak into other tests.
            Features.agl = true;
            this.Run(level, Step);
            Features.agl = false;
            Assert.Equal(SoundState.Stopped, beep.State);
            // While the spinner is waiting, overlapping it does not kill the player.
            spinner.SetWaiting(true);
            Place(level.GetPlayer(), Coords.ToDisplay(spinner.GetTopBody().GetPosition()));
            this.Run(level, 0.3);
            Assert.NotEqual(LevelMode.Dead, level.GetState());
            // The player is first moved clear to (51, 261) so the spinner can leave waiting before
            // the player is put back on it. This time the touch kills, and the level records
            // Killed.
            Place(level.GetPlayer(), new Vector2(51, 261));
            spinner.SetWaiting(false);
            this.Run(level, 0.3);
            Place(level.GetPlayer(), Coords.ToDisplay(spinner.GetTopBody().GetPosition()));
            this.Run(level, 0.3);
            Assert.Equal(LevelMode.Dead, level.GetState());
            Assert.Equal(EventKind.Killed, level.GetSaveData());
            level.ResetEntities();
        });
    }

    [Fact]
    public void CannonShotKillsThePlayer()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(SecondLevel)));
            // The player is left standing, with no input, for 12 s until the cannon's shot lands.
            this.Run(level, 12.0);
            Assert.Equal(LevelMode.Dead, level.GetState());
            Assert.Equal(EventKind.Killed, level.GetSaveData());
        });
    }

    /// <summary>
    /// A fall of 150 pixels kills and shows the retry box, a 40-pixel step does not.
    /// </summary>
    [Theory]
    [InlineData(150, true)]
    [InlineData(40, false)]
    public void HardLandingKillsAndTheRetryBoxShows(int drop, bool dies)
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(FirstLevel)));
            // The drop is measured from the standing height 406. A drop of 150 places the player
            // at y 256; a drop of 40 places it at y 366.
            Place(level.GetPlayer(), new Vector2(150, 406 - drop));
            this.Run(level, 2.0);
            Assert.Equal(dies, level.GetState() == LevelMode.Dead);
            // Only a death starts the retry timer, and the level then records Impact as the cause.
            Assert.Equal(dies, level.IsReadyTimeElapsed());
            Assert.Equal(dies ? EventKind.Impact : EventKind.None, level.GetSaveData());
            level.Draw(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(Step)), Display.SpriteBatch);
        });
    }

    [Fact]
    public void AnimationsAdvanceLoopAndFinish()
    {
        this.game.Run(() =>
        {
            AnimationSet set = SpriteAnimations.BuildMainAnimations();
            // A tick of 101 ms is used here, just over a tenth of a second.
            GameTime tenth = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(101));
            Assert.Equal(AnimationKey.Idle, set.Current);
            set.Play(AnimationKey.Walk);
            // 30 ticks of Walk (about 3 s) still leave it unfinished.
            for (int i = 0; i < 30; i++)
            {
                set.Update(tenth);
            }
            Assert.False(set.IsDone());
            set.Play(AnimationKey.Use);
            // Use starts on its key frame.
            Assert.True(set.IsAtKeyFrame());
            // Die does not replace Use while Use is still running, so Current stays Use.
            set.Play(AnimationKey.Die);
            Assert.Equal(AnimationKey.Use, set.Current);
            for (int i = 0; i < 6; i++)
            {
                set.Update(tenth);
            }
            Assert.False(set.IsAtKeyFrame());
            // Six ticks (606 ms) take Use off its key frame. Playing Use again does not restart
            // it, and Use then finishes within 30 more ticks.
            set.Play(AnimationKey.Use);
            Assert.False(set.IsAtKeyFrame());
            for (int i = 0; i < 30 && !set.IsDone(); i++)
            {
                set.Update(tenth);
            }
            Assert.True(set.IsDone());
        });
    }

    [Fact]
    public void PatrolRunsBetweenItsBoundsAndRestsAtEachEnd()
    {
        // The bounds are 100 and 200.
        EnemyBrain brain = PathBuilder.Create(100, 200, 1, 1);
        GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(Step));
        float x = 150f, min = x, max = x;
        int rests = 0;
        for (int i = 0; i < 600; i++)
        {
            Direction way = brain.PerformAction(frame, new Vector2(x, 0f));
            // The test moves its own x by 1.5 px per frame in whatever direction the brain
            // returns, and counts each Down as a resting frame.
            x += way == Direction.Right ? 1.5f : way == Direction.Left ? -1.5f : 0f;
            rests += way == Direction.Down ? 1 : 0;
            min = Math.Min(min, x);
            max = Math.Max(max, x);
        }
        Assert.InRange(min, 90f, 106f);
        Assert.InRange(max, 194f, 210f);
        // Of the 600 frames, 150–300 (2.5–5 s) must be spent resting at the ends.
        Assert.InRange(rests, 150, 300);
    }

    [Fact]
    public void LevelBuilderFillsItsNoteTracks()
    {
        // Passes if the note tracks are built without an exception.
        new LevelBuilder().BuildTracks();
    }
}
