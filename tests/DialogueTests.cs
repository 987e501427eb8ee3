using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// What the player is told as a level plays (opening lines, hints, lever lines, wrap, flagged lines
/// and the hold box), the retry remarks, and the effect zones debug mode draws.
/// </summary>
[Collection("Game")]
public sealed class DialogueTests : LevelTestBase
{
    public DialogueTests(GameFixture game)
        : base(game)
    {
    }

    /// <summary>
    /// The line in the player's dialogue box, or null while it is idle (read by reflection: the
    /// player keeps its DialogueBuilder private).
    /// </summary>
    private static string Showing(Level level)
    {
        if (level.GetPlayer() == null)
        {
            return null;
        }
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        DialogueBuilder box = (DialogueBuilder)typeof(Actor).GetField("dialogue", flags).GetValue(level.GetPlayer());
        return box.isIdle ? null : ((Dialogue)typeof(DialogueBuilder).GetField("current", flags).GetValue(box)).GetText();
    }

    /// <summary>
    /// Steps the level with the keys held; returns each line that came up in the box, in order.
    /// </summary>
    private List<string> Watch(Level level, double seconds, params Keys[] keys)
    {
        List<string> said = new List<string>();
        string last = Showing(level);
        for (int i = 0; i < Math.Round(seconds / Step); i++)
        {
            this.Frame(level, keys);
            string now = Showing(level);
            if (now != null && now != last)
            {
                said.Add(now);
            }
            last = now;
        }
        return said;
    }

    private static Color[] Picture(Level level)
    {
        Color[] pixels = new Color[500 * 500];
        using (RenderTarget2D target = new RenderTarget2D(Display.GraphicsDevice, 500, 500))
        {
            Display.GraphicsDevice.SetRenderTarget(target);
            Display.GraphicsDevice.Clear(Color.Black);
            level.Draw(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(Step)), Display.SpriteBatch);
            Display.GraphicsDevice.SetRenderTarget(null);
            target.GetData(pixels);
        }
        return pixels;
    }

    [Fact]
    public void TheOpeningLineShowsWhenPlayBeginsAndGoesAfterItsTime()
    {
        this.game.Run(() =>
        {
            string line = Localizer.GetString(159076836);
            Level level = Make(typeof(BridgeLevel));
            Assert.Empty(this.Watch(level, 1.0));
            this.Watch(level, Step, Keys.Enter);
            Assert.Equal(new[] { line }, this.Watch(level, 1.5));
            Assert.Equal(LevelMode.Playing, level.GetState());
            Assert.Equal(line, Showing(level));
            Assert.Empty(this.Watch(level, 3.0));
            Assert.Null(Showing(level));
            Assert.True(level.GetPlayer().IsActive());
        });
    }

    /// <summary>
    /// GameLevel's hint zone at (60, 295, 80, 20) speaks when the wheel is put in it, and only the
    /// first time; its lever's line comes when the lever is pulled.
    /// </summary>
    [Fact]
    public void AHintZoneSpeaksOnceWhenTheWheelEntersAndTheLeverWhenPulled()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            List<string>[] visits = new List<string>[3];
            for (int i = 0; i < visits.Length; i++)
            {
                if (i > 0)
                {
                    Place(level.GetPlayer(), new Vector2(100, 272));
                    this.Watch(level, Step);
                }
                Place(level.GetPlayer(), new Vector2(100, 406));
                visits[i] = this.Watch(level, 3.0);
            }
            Assert.Empty(visits[0]);
            Assert.Equal(new[] { Localizer.GetString(159077448) }, visits[1]);
            Assert.Empty(visits[2]);
            Place(level.GetPlayer(), new Vector2(269, 406));
            List<string> said = this.Watch(level, Step, Key(InputMode.Left));
            said.AddRange(this.Watch(level, 0.2, Key(InputMode.Use)));
            said.AddRange(this.Watch(level, 1.0));
            Assert.Equal(new[] { Localizer.GetString(159077387) }, said);
        });
    }

    [Fact]
    public void ATimedHintSpeaksAfterItsDelay()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(IntroLevel)));
            Assert.Empty(this.Watch(level, 7.0));
            Assert.Equal(new[] { Localizer.GetString(159077213), Localizer.GetString(159077036) }, this.Watch(level, 8.0));
        });
    }

    /// <summary>
    /// The box is sized to the wrapped text; the two markers end a line and are not shown, and a
    /// marker at the end of the text still lets the message finish.
    /// </summary>
    [Fact]
    public void LongTextsWrapToTheBoxAndMarkersBreakWithoutShowing()
    {
        this.game.Run(() =>
        {
            DialogueBuilder box = new DialogueBuilder(Make(typeof(GameLevel)));
            SpriteFont font = box.GetFont();
            box.ShowMessage(new Dialogue(150, string.Join(" ", Enumerable.Range(1, 12).Select(Localizer.GetString))));
            Assert.InRange(box.GetBounds().Width, 1, 150);
            Assert.True(box.GetBounds().Height >= 3 * font.MeasureString(Localizer.GetString(1)).Y);
            string marked = string.Join(" ", Localizer.GetString(1), Localizer.air(159082129), Localizer.GetString(2), Localizer.air(159082137), Localizer.GetString(3));
            box.ShowMessage(new Dialogue(1000, marked));
            Vector2 expected = font.MeasureString(string.Join(Environment.NewLine, new[] { 1, 2, 3 }.Select(i => Localizer.GetString(i) + " ")));
            Assert.Equal(new Point((int)expected.X, (int)expected.Y), box.GetBounds().Size);
            box.ShowMessage(new Dialogue(1000, Localizer.GetString(1) + " " + Localizer.air(159082129)));
            for (int i = 0; i < 300 && !box.isIdle; i++)
            {
                box.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(Step)), GameFixture.Idle());
            }
            Assert.True(box.isIdle);
        });
    }

    /// <summary>
    /// A flagged line puts the level in LevelMode.Dialogue (Leaving), play goes on, and the hold box
    /// shows its bar in the highlight colour. FinalLevel's second opening line is flagged;
    /// PuzzleLevel is handed one as a hint would hand it.
    /// </summary>
    [Theory]
    [InlineData(typeof(FinalLevel), 159077529)]
    [InlineData(typeof(PuzzleLevel), 1)]
    public void AFlaggedLineLetsPlayGoOnInLeavingAndBringsTheHoldBox(Type type, int flagged)
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(type));
            try
            {
                if (type == typeof(PuzzleLevel))
                {
                    level.GetPlayer().RefreshView();
                    level.GetPlayer().QueueDialogue(new Dialogue(150, Localizer.GetString(flagged), true));
                }
                Assert.Equal(LevelMode.Playing, level.GetState());
                Assert.NotEqual(Textures.MenuFont.HighlightColor, Picture(level)[293 * 500 + 131]);
                Assert.Contains(Localizer.GetString(flagged), this.Watch(level, 4.0));
                Assert.Equal(LevelMode.Dialogue, level.GetState());
                Assert.Equal(Textures.MenuFont.HighlightColor, Picture(level)[293 * 500 + 131]);
                float x = Coords.ToDisplay(level.GetPlayer().GetTopBody().GetPosition()).X;
                this.Watch(level, 0.3, Key(InputMode.Right));
                Assert.True(Coords.ToDisplay(level.GetPlayer().GetTopBody().GetPosition()).X > x + 10f);
                Assert.Equal(LevelMode.Leaving, level.GetState());
            }
            finally
            {
                level.ResetEntities();
                KeyUtil.useAlternate = false;
            }
        });
    }

    private static void WithRemarks(int seed, Action body)
    {
        Random random = Debug.Random;
        EventKind lastEvent = Debug.LastEvent;
        int lastLevel = Debug.LastLevel;
        Debug.Random = new Random(seed);
        try
        {
            body();
        }
        finally
        {
            Debug.Random = random;
            Debug.LastEvent = lastEvent;
            Debug.LastLevel = lastLevel;
        }
    }

    /// <summary>
    /// Impact, Killed and HELP (the causes the game raises) each have their own pool of remarks; a
    /// cause PickLine does not know gets only the shared default line.
    /// </summary>
    [Fact]
    public void EachCauseTheGameRaisesHasItsOwnRemarks()
    {
        WithRemarks(5, () =>
        {
            List<HashSet<string>> pools = new List<HashSet<string>>();
            foreach (EventKind cause in new[] { EventKind.Impact, EventKind.Killed, EventKind.HELP, EventKind.None })
            {
                pools.Add(new HashSet<string>(Enumerable.Range(100, 40).Select(level => DialogueBuilder.PickLine(cause, level).GetText())));
            }
            Assert.Equal(new[] { Localizer.GetString(159081737) }, pools[3]);
            for (int i = 0; i < 3; i++)
            {
                Assert.True(pools[i].Count > 3);
                for (int j = 0; j < i; j++)
                {
                    Assert.False(pools[i].SetEquals(pools[j]));
                }
            }
        });
    }

    /// <summary>
    /// The repeat pool comes up only for the same cause again on the same level (a new level is
    /// remembered first); another cause or level never draws it.
    /// </summary>
    [Fact]
    public void OnlyTheSameCauseAgainOnTheSameLevelCanDrawARepeatRemark()
    {
        WithRemarks(7, () =>
        {
            string[] repeats = new[] { 159082114, 159082223, 159082025, 159082063, 159081884, 159081950 }.Select(Localizer.GetString).ToArray();
            Func<Func<int, EventKind>, Func<int, int>, int> count = (cause, level) =>
                Enumerable.Range(0, 40).Count(i => repeats.Contains(DialogueBuilder.PickLine(cause(i), level(i)).GetText()));
            DialogueBuilder.PickLine(EventKind.Impact, 3);
            Assert.Equal(0, count(i => i % 2 == 0 ? EventKind.Killed : EventKind.Impact, i => 3));
            Assert.Equal(0, count(i => EventKind.Impact, i => 10 + i));
            Assert.InRange(count(i => EventKind.Impact, i => 3), 5, 40);
        });
    }

    /// <summary>
    /// With Debug.Enabled the hint zones are drawn in purple and the lever's two zones in green
    /// (right) and red (left) over the level.
    /// </summary>
    [Fact]
    public void DebugModeDrawsTheHintAndLeverZones()
    {
        this.game.Run(() =>
        {
            Level level = this.Open(Make(typeof(GameLevel)));
            Assert.NotEqual(Color.Purple, Picture(level)[305 * 500 + 100]);
            Color[] pixels;
            Debug.Enabled = true;
            try
            {
                pixels = Picture(level);
            }
            finally
            {
                Debug.Enabled = false;
            }
            Assert.Equal(Color.Purple, pixels[305 * 500 + 100]);
            Assert.Equal(Color.Purple, pixels[175 * 500 + 400]);
            Assert.Equal(Color.Green, pixels[402 * 500 + 268]);
            Assert.Equal(Color.Red, pixels[402 * 500 + 232]);
        });
    }
}
