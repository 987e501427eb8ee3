using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Plays the levels of save slot 0: builds the slot's current level, runs it, builds it again after
/// a death, moves the slot on and saves it when a level is finished, and shows the credits after
/// the last one. Esc pauses with the options screen in its pause form.
/// </summary>
public sealed class GameScreen
{
    public const int Slot = 0;
    private ScreenManager screenManager;
    private ControlProfile profile;
    private Level level;
    private int attempt;
    private OptionsScreen pauseMenu;

    /// <summary>
    /// Opens the save slot (loading it, or creating and saving a new one), pushes its keys into
    /// KeyUtil and builds its current level.
    /// </summary>
    public GameScreen(ScreenManager screenManager)
    {
        this.screenManager = screenManager;
        this.profile = new ControlProfile(Slot);
        this.profile.ResetKeyMaps();
        this.BuildLevel(0, EventKind.None);
    }

    /// <summary>
    /// The level class that plays a kind of level. First opens the game and TwentyFifth ends it;
    /// the other kinds, in the order a new save slot lists them, take the other ten classes in
    /// turn.
    /// </summary>
    public static Level CreateLevel(ActionKind kind, int index, string name, int attempt, int variant, EventKind lastCause)
    {
        switch (kind)
        {
            case ActionKind.First:
                return new IntroLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Second:
            case ActionKind.Thirteenth:
            case ActionKind.Seventeenth:
                return new FirstLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Third:
            case ActionKind.Fifteenth:
                return new SecondLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Seventh:
            case ActionKind.Fourteenth:
                return new GameLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Fifth:
            case ActionKind.Eighteenth:
                return new TutorialStage(index, name, attempt, variant, lastCause);
            case ActionKind.Sixth:
            case ActionKind.Nineteenth:
                return new BridgeLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Eighth:
            case ActionKind.Twentieth:
                return new CaveLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Ninth:
            case ActionKind.TwentyFirst:
                return new ForestLevel(index, name, attempt, variant, lastCause);
            case ActionKind.Tenth:
            case ActionKind.TwentySecond:
                return new BonusStage(index, name, attempt, variant, lastCause);
            case ActionKind.Eleventh:
            case ActionKind.TwentyThird:
                return new PuzzleStage(index, name, attempt, variant, lastCause);
            case ActionKind.Twelfth:
            case ActionKind.TwentyFourth:
                return new PuzzleLevel(index, name, attempt, variant, lastCause);
            case ActionKind.TwentyFifth:
                return new FinalLevel(index, name, attempt, variant, lastCause);
            default:
                // Fourth and Sixteenth are never put into a save slot.
                throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
        }
    }

    public Level GetLevel()
    {
        return this.level;
    }

    /// <summary>
    /// The number of deaths on the current level so far.
    /// </summary>
    public int GetAttempt()
    {
        return this.attempt;
    }

    public bool IsPaused()
    {
        return this.pauseMenu != null;
    }

    private void BuildLevel(int attempt, EventKind lastCause)
    {
        this.attempt = attempt;
        // Every level starts on the 500x500 playfield, whatever the last one grew to.
        Display.SetSize(500, 500);
        this.level = CreateLevel(this.profile.GetCurrentKind(), this.profile.GetIndex(), this.profile.GetCurrentLabel(), attempt, this.profile.GetCurrentVariant(), lastCause);
    }

    private void CloseLevel()
    {
        this.level.ResetEntities();
        this.level.UnloadContent();
    }

    public void Update(GameTime gameTime, InputState input)
    {
        if (this.pauseMenu != null)
        {
            this.pauseMenu.Update(gameTime, input);
            return;
        }
        if (input.IsKeyPressed(KeyUtil.GetBinding(InputMode.Character_SwitchCharacter)))
        {
            this.level.CaptureViewport();
            this.pauseMenu = new OptionsScreen(this.screenManager, true);
            return;
        }
        this.level.Update(gameTime, input);
        if (this.level.IsReadyTimeElapsed())
        {
            // One second after a death the same level comes back, one attempt further and told
            // what killed the player.
            EventKind cause = this.level.GetSaveData();
            this.CloseLevel();
            this.BuildLevel(this.attempt + 1, cause);
        }
        else if (this.level.IsFinishPending())
        {
            this.CloseLevel();
            if (this.profile.IsLastIndex())
            {
                this.screenManager.EndGame();
                return;
            }
            this.profile.SetIndex(this.profile.GetIndex() + 1);
            this.profile.Save();
            this.BuildLevel(0, EventKind.None);
        }
    }

    /// <summary>
    /// Closes the pause menu and lets the level run again.
    /// </summary>
    public void Resume()
    {
        if (this.pauseMenu == null)
        {
            return;
        }
        this.pauseMenu = null;
        this.level.RestoreViewport();
    }

    /// <summary>
    /// Ends the level for good (its sounds stop) and gives the window its menu size back.
    /// </summary>
    public void Close()
    {
        this.pauseMenu = null;
        this.CloseLevel();
        Display.SetSize(500, 500);
    }

    public void Draw(GameTime gameTime)
    {
        this.level.Draw(gameTime, Display.SpriteBatch);
        if (this.pauseMenu != null)
        {
            SpriteBatch spriteBatch = Display.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(Textures.Pixel, Display.Viewport.Bounds, Color.Black * 0.6f);
            this.pauseMenu.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}
