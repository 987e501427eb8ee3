/*
 * xUnit tests in the shared game collection that check the input, binding, settings, save-file and
 * small utility rules the game frame depends on. Tests that need content or the graphics device
 * run their bodies through the fixture's Run, while pure-logic tests call the classes directly.
 * Tests that rebind keys or reseed Debug.Random put the old values back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The rules the frame rests on: input edges and bindings, settings and save files, the string
/// stand-in, and the small library classes.
/// </summary>
[Collection("Game")]
public sealed class FrameTests
{
    private readonly GameFixture fx;

    public FrameTests(GameFixture fixture)
    {
        fx = fixture;
    }

    /// <summary>
    /// Keyboard-only input: keys down now and keys down on the previous frame, with the mouse at
    /// the origin and both mouse flags false so no click is seen.
    /// </summary>
    private static InputState KeyInput(Keys[] now, Keys[] before)
    {
        return GameFixture.Input(now, before, Point.Zero, false, false);
    }

    [Fact]
    public void AnActionIsHeldJustPressedOnlyOnItsFirstFrameAndGoneOnceCleared()
    {
        Keys[] left = { Keys.Left };
        InputState first = KeyInput(left, new Keys[0]);
        InputState held = KeyInput(left, left);
        // A key down now but not before counts as just pressed. Held on both frames, it is down
        // but neither just pressed nor counted by IsAnyKeyPressed.
        Assert.True(first.IsDown(InputMode.Left) && first.JustPressed(InputMode.Left));
        Assert.True(held.IsDown(InputMode.Left));
        Assert.False(held.JustPressed(InputMode.Left) || held.IsAnyKeyPressed());
        Assert.False(first.IsDown(InputMode.Right));
        // Clear removes the action from this frame's input, so it reads as up afterwards.
        first.Clear(InputMode.Left);
        Assert.False(first.IsDown(InputMode.Left) || first.IsAnyKeyPressed());
    }

    [Fact]
    public void ClearingAllConsumesEveryKeyAndTheClick()
    {
        InputState input = GameFixture.Input(new[] { Keys.Up, Keys.A }, new Keys[0], new Point(3, 4), true, false);
        Assert.True(input.IsMouseClicked() && input.IsAnyKeyPressed());
        Assert.Equal(2, input.PressedKeys().Count);
        // Clearing everything drops the keys and the click but keeps the mouse position; with both
        // mouse flags true, no click is reported at all.
        input.Clear(InputMode.All);
        Assert.False(input.IsMouseClicked() || input.IsAnyKeyPressed() || input.IsDown(InputMode.Jump));
        Assert.Empty(input.PressedKeys());
        Assert.Equal(new Point(3, 4), input.MousePosition());
        Assert.False(GameFixture.Input(new Keys[0], new Keys[0], Point.Zero, true, true).IsMouseClicked());
    }

    [Fact]
    public void TheThreeSpellingsOfAnActionShareOneBindingAndTheAlternateSetIsUsedWhenAsked()
    {
        try
        {
            // Binding Character_Jump also changes Jump and Up, because the three names share one
            // binding. The secondary set is read only once useAlternate is on.
            KeyUtil.SetPrimaryBinding(InputMode.Character_Jump, Keys.W);
            KeyUtil.SetSecondaryBinding(InputMode.Up, Keys.Q);
            InputState w = GameFixture.Press(Keys.W);
            Assert.True(w.IsDown(InputMode.Jump) && w.IsDown(InputMode.Up) && w.JustPressed(InputMode.Character_Jump));
            KeyUtil.useAlternate = true;
            Assert.False(w.IsDown(InputMode.Jump));
            Assert.True(GameFixture.Press(Keys.Q).IsDown(InputMode.Jump));
        }
        finally
        {
            KeyUtil.useAlternate = false;
            // Restores the arrow-key defaults in both sets so later tests start from them.
            KeyUtil.SetPrimaryBinding(InputMode.Up, Keys.Up);
            KeyUtil.SetSecondaryBinding(InputMode.Up, Keys.Up);
        }
    }

    [Fact]
    public void TheDefaultsPlayWithTheArrowKeysAndReserveTheSystemKeys()
    {
        Assert.Equal(Keys.Left, KeyUtil.GetPrimaryKey(InputMode.Left));
        Assert.Equal(Keys.Right, KeyUtil.GetPrimaryKey(InputMode.Right));
        Assert.Equal(Keys.Up, KeyUtil.GetPrimaryKey(InputMode.Jump));
        Assert.Equal(Keys.Down, KeyUtil.GetPrimaryKey(InputMode.Use));
        // The reserved list holds system keys such as Escape but not the movement keys.
        List<Keys> reserved = KeyUtil.GetBoundKeys();
        Assert.Contains(Keys.Escape, reserved);
        Assert.DoesNotContain(Keys.Left, reserved);
    }

    [Fact]
    public void SettingsRoundTripAndSelectTheDialogueFont()
    {
        fx.Run(() =>
        {
            Features.SoundVolume = 0.3f;
            Features.MusicVolume = 0.7f;
            // FontSize 1 must survive Save and Load, and it must make Textures.DialogueFont name
            // the large dialogue font.
            Features.FontSize = 1;
            Features.Save();
            Features.SoundVolume = 1f;
            Features.MusicVolume = 0f;
            Features.FontSize = 0;
            Features.Load();
            Assert.Equal((0.3f, 0.7f, 1), (Features.SoundVolume, Features.MusicVolume, Features.FontSize));
            Assert.Same(Textures.Fonts[FontKey.DialogueLarge], Textures.Fonts[Textures.DialogueFont.Name]);
            Features.FontSize = 0;
        });
    }

    [Fact]
    public void ANewSaveSlotIsWrittenInTheSaveFormatAndReadBack()
    {
        fx.Run(() =>
        {
            ControlProfile created = new ControlProfile(7);
            created.SetIndex(4);
            created.Save();
            // The slot file path joins two localized pieces around the slot number 7.
            string path = Storage.GetPath(Localizer.LookupString(159082275) + 7 + Localizer.LookupString(159082286));
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                // After a leading 64-bit value comes an int 0, the index 4 and a record count.
                // Each record holds a kind, a string and a variant from 0 to 2, and the file ends
                // with two key codes.
                reader.ReadInt64();
                Assert.Equal(0, reader.ReadInt32());
                Assert.Equal(4, reader.ReadInt32());
                int count = reader.ReadInt32();
                // 23 is the 25 kinds from First to TwentyFifth minus Fourth and Sixteenth, which
                // the asserts below show are left out.
                Assert.Equal(23, count);
                List<ActionKind> kinds = new List<ActionKind>();
                for (int i = 0; i < count; i++)
                {
                    kinds.Add((ActionKind)reader.ReadInt32());
                    reader.ReadString();
                    Assert.InRange(reader.ReadInt32(), 0, 2);
                }
                Assert.Equal(ActionKind.First, kinds[0]);
                Assert.Equal(ActionKind.TwentyFifth, kinds[22]);
                Assert.DoesNotContain(ActionKind.Fourth, kinds);
                Assert.DoesNotContain(ActionKind.Sixteenth, kinds);
                Assert.Equal((int)Keys.Up, reader.ReadInt32());
                Assert.Equal((int)Keys.Down, reader.ReadInt32());
            }
            // A new profile for the same slot reads the file back and must match the index, kind,
            // label and variant.
            ControlProfile loaded = new ControlProfile(7);
            Assert.Equal(4, loaded.GetIndex());
            Assert.Equal(created.GetCurrentKind(), loaded.GetCurrentKind());
            Assert.Equal(created.GetCurrentLabel(), loaded.GetCurrentLabel());
            Assert.Equal(created.GetCurrentVariant(), loaded.GetCurrentVariant());
        });
    }

    [Fact]
    public void EveryKindOfASaveSlotBuildsALevelAndEveryLevelClassIsReached()
    {
        fx.Run(() =>
        {
            Dictionary<ActionKind, Type> classes = new Dictionary<ActionKind, Type>();
            for (ActionKind kind = ActionKind.First; kind <= ActionKind.TwentyFifth; kind++)
            {
                if (kind == ActionKind.Fourth || kind == ActionKind.Sixteenth)
                {
                    continue;
                }
                // Each of the 23 kinds builds a level, and ResetEntities runs on it before the
                // next one is built.
                Level level = GameScreen.CreateLevel(kind, 0, Localizer.GetString(1), 0, 0, EventKind.None);
                classes[kind] = level.GetType();
                level.ResetEntities();
            }
            // The 23 kinds share 12 level classes, and a skipped kind makes CreateLevel throw
            // ArgumentOutOfRangeException.
            Assert.Equal(12, new HashSet<Type>(classes.Values).Count);
            Assert.Equal(typeof(IntroLevel), classes[ActionKind.First]);
            Assert.Equal(typeof(FinalLevel), classes[ActionKind.TwentyFifth]);
            Assert.Throws<ArgumentOutOfRangeException>(() => GameScreen.CreateLevel(ActionKind.Fourth, 0, Localizer.GetString(1), 0, 0, EventKind.None));
        });
    }

    [Fact]
    public void LocalizerGivesTheIdStandInUnderEveryName()
    {
        // GetString renders an id as a hash sign followed by its digits, and the other three
        // lookup names give the same result.
        Assert.Equal("#159056293", Localizer.GetString(159056293));
        Assert.Equal(Localizer.GetString(42), Localizer.Get(42));
        Assert.Equal(Localizer.GetString(42), Localizer.LookupString(42));
        Assert.Equal(Localizer.GetString(42), Localizer.air(42));
    }

    [Fact]
    public void NamesAreTwoLowercasedWordsAroundTheSeparatorAndFollowTheRandomSource()
    {
        Random saved = Debug.Random;
        try
        {
            Debug.Random = new Random(3);
            string name = NameGenerator.GenerateName();
            // A name is a hash-and-digits word, then the separator string, then another
            // hash-and-digits word. Reseeding with 3 gives the same name again.
            Assert.Matches("^#[0-9]+" + Localizer.air(159080850) + "$", name.Substring(0, name.LastIndexOf('#')));
            Assert.Matches("^#[0-9]+$", name.Substring(name.LastIndexOf('#')));
            Debug.Random = new Random(3);
            Assert.Equal(name, NameGenerator.GenerateName());
        }
        finally
        {
            Debug.Random = saved;
        }
    }

    [Fact]
    public void IdsCountUpByOne()
    {
        int first = IdGenerator.GenerateId();
        Assert.Equal(first + 1, IdGenerator.GenerateId());
    }

    [Fact]
    public void TheFrameRateIsCountedPerSecondAndColouredByItsAverage()
    {
        FrameRateCounter counter = new FrameRateCounter();
        GameTime fast = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
        // Before any update, the counter reports red.
        Assert.Equal(Color.Red, counter.GetStatusColor());
        // 51 frames of 20 ms add up to 1.02 s, which is past one second; the report then contains
        // 51 and the colour is lime green.
        for (int i = 0; i < 51; i++)
        {
            counter.Update(fast);
        }
        Assert.Equal(Color.LimeGreen, counter.GetStatusColor());
        Assert.Contains("51", counter.GetReport());
        GameTime slow = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));
        // Ten frames of 100 ms make a slower second and pull the average down far enough for
        // yellow.
        for (int i = 0; i < 10; i++)
        {
            counter.Update(slow);
        }
        Assert.Equal(Color.Yellow, counter.GetStatusColor());
    }

    [Fact]
    public void TheLevelBuilderGivesFreshVisibleFlags()
    {
        LevelBuilder builder = new LevelBuilder();
        FeatureFlags flags = builder.Build();
        Assert.True(flags.IsVisible);
        Assert.False(flags.IsEnabled || flags.IsSelected);
        // Build returns a new object on each call, visible and neither enabled nor selected.
        Assert.NotSame(flags, builder.Build());
    }

    [Fact]
    public void TheTextBoxTypesMappedKeysUpToItsLengthDeletesAndSubmitsOnEnter()
    {
        fx.Run(() =>
        {
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));
            // maxLength 25 limits the typed text. The expected strings come from KeyToString, so
            // the asserts hold whatever the localized letters are.
            TextInputBox box = new TextInputBox(Textures.MenuFont, Point.Zero, 25);
            string a = box.KeyToString(Keys.A);
            string one = box.KeyToString(Keys.D1);
            // Enter on empty text does not submit.
            box.Update(time, GameFixture.Press(Keys.Enter));
            Assert.False(box.Submitted);
            box.Update(time, GameFixture.Press(Keys.A));
            // Hold repeats A without a new press and F1 maps to nothing, so only one A is typed.
            box.Update(time, GameFixture.Hold(Keys.A));
            box.Update(time, GameFixture.Press(Keys.F1));
            Assert.Equal(a, box.Text());
            // NumPad1 gives the same string as D1, and B is then refused by the 25-character
            // limit.
            box.Update(time, GameFixture.Press(Keys.NumPad1));
            box.Update(time, GameFixture.Press(Keys.B));
            Assert.Equal(a + one, box.Text());
            // Back drops exactly the last character.
            box.Update(time, GameFixture.Press(Keys.Back));
            Assert.Equal((a + one).Substring(0, a.Length + one.Length - 1), box.Text());
            box.Update(time, GameFixture.Press(Keys.Enter));
            Assert.True(box.Submitted);
        });
    }
}
