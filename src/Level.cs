/*
 * Holds the state every level shares and drives it each frame: a physics world with gravity, a
 * camera, screen bounds, the player, hazards, pickups, enemies, a curtain, a sign and a message
 * box. The constructor builds the world, hooks HandleCollision into its pre-solve step and starts
 * in Intro; subclasses then fill in the player and lists. Update steps physics and the parts that
 * run in every mode, then runs a switch on the current LevelMode. After the switch it applies
 * deferred hazard removals and any scheduled player loss. Draw follows the same Intro versus
 * non-Intro split, and ChangeState passes each new mode on to the curtain and player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

public abstract class Level
{
    protected bool IsActive;
    protected Camera2 GameCamera;
    protected Context World;
    protected Rectangle ScreenBounds;
    protected int Variant;
    private string subtitle;
    protected string Title;
    private Vector2 subtitlePosition;
    protected Vector2 TitlePosition;
    protected List<Dialogue> Dialogues;
    protected LevelMode State;
    protected LevelController Controller;
    protected DebugRenderer DebugOverlay;
    protected Actor Player;
    protected List<SpinnerEnemy> Entities;
    protected List<Hazard> Hazards;
    protected List<Trigger> Triggers;
    /// <summary>
    /// Hazards queued by ScheduleRemoval. Update drains this list only after its foreach loops,
    /// because removing from Hazards while a loop enumerates it would throw.
    /// </summary>
    protected List<Hazard> Removals;
    protected List<Hazard> Pickups;
    protected Lever Sign;
    protected StateMachine Curtain;
    protected string Hint;
    protected string Footnote;
    protected TextLabel TitleLabel;
    protected TextLabel SubtitleLabel;
    protected Flash Fade;
    /// <summary>
    /// When true, Update adds each frame's time to elapsed, and IsReadyTimeElapsed reads both.
    /// </summary>
    protected bool IsTimerRunning;
    /// <summary>
    /// Set by ScheduleLevelChange and consumed at the end of the next Update, which switches to
    /// Dead and removes the player.
    /// </summary>
    private bool pendingChange;
    private MessageBox messageBox;
    private TimeSpan elapsed;
    protected int SelectedIndex;
    protected EventKind Save;
    protected SoundEffectInstance Music;
    protected bool IsEnabled;
    private Point savedViewport;
    /// <summary>
    /// Turns true in Closing once the curtain reports done; Intro and Opening reset it to false.
    /// </summary>
    private bool finishPending;
    protected ScreenFactory NextScreen;
    protected int Attempts;
    protected int StageNumber;
    private TimeSpan readyTime = TimeSpan.FromSeconds(1d);
    private TimeSpan introTimeout = TimeSpan.FromSeconds(5d);

    /// <summary>
    /// Gravity acts along Y only, as (0, gravity); the shorter constructor passes 9.8. The title is
    /// a localized prefix plus the one-based level number, so levelIndex 0 shows 1.
    /// </summary>
    public Level(int levelIndex, string nameOfLevel, int variant, int stageNumber, float gravity, EventKind save)
    {
        this.Save = save;
        this.IsEnabled = true;
        this.StageNumber = stageNumber;
        this.pendingChange = false;
        this.Variant = variant;
        this.GameCamera = new Camera2();
        this.ScreenBounds = new Rectangle(0, 0, 500, 500);
        this.World = new Context(new Vector2(0f, gravity));
        // Every contact passes through HandleCollision before it is solved, which is how one-way
        // platforms switch contacts off.
        this.World.GetContactManager().PreSolve += new CollisionCallback(this.HandleCollision);
        this.Triggers = new List<Trigger>();
        this.Title = Localizer.GetString(159074426) + (levelIndex + 1).ToString();
        this.subtitle = nameOfLevel;
        this.messageBox = new MessageBox(new Rectangle(125, 200, 250, 100), Localizer.GetString(159074407), Localizer.GetString(159074399) + Environment.NewLine + Localizer.GetString(159076256));
        Vector2 textSize = Textures.Fonts[Textures.TitleFont.Name].MeasureString(this.Title);
        // Centers the text in the 500 pixel width: a title 120 wide gets X 250 - 60 = 190. The
        // label uses integer math, so a 121.5 wide title gives the label X 190 but TitlePosition X
        // 189.25.
        this.TitlePosition = new Vector2(this.ScreenBounds.Width / 2 - textSize.X / 2f, 100f);
        this.TitleLabel = new TextLabel(Textures.TitleFont, new Point(this.ScreenBounds.Width / 2 - (int)textSize.X / 2, 100), this.Title);
        textSize = Textures.Fonts[Textures.SubtitleFont.Name].MeasureString(this.subtitle);
        this.subtitlePosition = new Vector2(this.ScreenBounds.Width / 2 - textSize.X / 2f, 300f);
        this.SubtitleLabel = new TextLabel(Textures.SubtitleFont, new Point(this.ScreenBounds.Width / 2 - (int)textSize.X / 2, 300), this.subtitle);
        this.Controller = new LevelController(this.World, this);
        this.DebugOverlay = new DebugRenderer(this.World);
        this.DebugOverlay.Initialize(Display.GraphicsDevice);
        this.Hazards = new List<Hazard>();
        this.Removals = new List<Hazard>();
        this.Entities = new List<SpinnerEnemy>();
        this.Pickups = new List<Hazard>();
        this.GameCamera.SetCenter(new Vector2(this.ScreenBounds.Center.X, this.ScreenBounds.Center.Y));
        this.State = LevelMode.Intro;
        this.Dialogues = new List<Dialogue>();
        this.IsTimerRunning = false;
        this.SelectedIndex = -1;
        // Any level whose name differs from this one localized name turns off the tutorial and
        // controls flags. A level with that name leaves both flags as they were.
        if (nameOfLevel != Localizer.GetString(159076241))
        {
            Features.ShowTutorial = false;
            Features.ShowControls = false;
        }
        this.IsActive = true;
        this.elapsed = TimeSpan.Zero;
    }

    public Level(int levelIndex, string nameOfLevel, int variant, int stageNumber, EventKind save)
        : this(levelIndex, nameOfLevel, variant, stageNumber, 9.8f, save)
    {
    }

    public ScreenFactory GetNextScreen()
    {
        return this.NextScreen;
    }

    public void SetNextScreen(ScreenFactory screen)
    {
        this.NextScreen = screen;
    }

    public EventKind GetSaveData()
    {
        return this.Save;
    }

    public void CaptureViewport()
    {
        // RestoreViewport reads this size back and sets IsRunning again.
        this.savedViewport = new Point(Display.GraphicsDevice.Viewport.Width, Display.GraphicsDevice.Viewport.Height);
        this.World.IsRunning = false;
    }

    public void RestoreViewport()
    {
        // Only the width is compared; when it matches, the back buffer is left as it is even if
        // the height differs.
        if (this.savedViewport.X != Display.GraphicsDevice.Viewport.Width)
        {
            Display.Graphics.PreferredBackBufferWidth = this.savedViewport.X;
            Display.Graphics.PreferredBackBufferHeight = this.savedViewport.Y;
            Display.Graphics.ApplyChanges();
        }
        this.World.IsRunning = true;
    }

    public void SetSelectedIndex(int index)
    {
        this.SelectedIndex = index;
    }

    public bool IsReadyTimeElapsed()
    {
        // True only while the timer runs and more than one second has built up.
        // ScheduleLevelChange zeroes elapsed and starts the timer, so this turns true about a
        // second after that call.
        return this.IsTimerRunning && this.elapsed > this.readyTime;
    }

    public LevelMode GetState()
    {
        return this.State;
    }

    public bool IsFinishPending()
    {
        return this.finishPending;
    }

    public bool IsLevelComplete()
    {
        return this.State == LevelMode.Complete;
    }

    public void ScheduleRemoval(Hazard hazard)
    {
        this.Removals.Add(hazard);
    }

    public Camera2 GetCamera()
    {
        return this.GameCamera;
    }

    public Actor GetPlayer()
    {
        return this.Player;
    }

    public StateMachine GetCurtain()
    {
        return this.Curtain;
    }

    public Context GetWorld()
    {
        return this.World;
    }

    public Rectangle GetScreenBounds()
    {
        return this.ScreenBounds;
    }

    public virtual void LoadContent()
    {
    }

    public virtual void Update(GameTime gameTime, InputState input)
    {
        // Physics advances by the frame time in seconds in every mode, so bodies keep moving
        // during Intro and after a loss.
        this.World.Step((float)gameTime.ElapsedGameTime.TotalSeconds);
        this.GameCamera.Update(gameTime);
        if (this.IsTimerRunning)
        {
            this.elapsed += gameTime.ElapsedGameTime;
        }
        // Curtain, message box, sign and triggers update before the mode switch in every mode;
        // Curtain and Sign may be null here.
        if (this.Curtain != null)
        {
            this.Curtain.Update(gameTime, input);
        }
        this.messageBox.Update(gameTime);
        if (this.Sign != null)
        {
            this.Sign.Update(gameTime, input);
        }
        foreach (Trigger trigger in this.Triggers)
        {
            trigger.Update(gameTime);
        }
        switch (this.State)
        {
            case LevelMode.Intro:
                // Intro adds the frame time again on top of the timer line above. It moves on
                // after any key, a mouse click, or more than 5 seconds.
                this.elapsed += gameTime.ElapsedGameTime;
                this.finishPending = false;
                if (input.IsAnyKeyPressed() || input.IsMouseClicked() || this.elapsed > this.introTimeout)
                {
                    this.ChangeState(LevelMode.Opening);
                }
                break;
            case LevelMode.Opening:
                this.finishPending = false;
                // Opening waits for the curtain and does not update the player, only enemies and
                // hazards. Curtain must be set by the time this mode is reached.
                if (this.Curtain.IsDone())
                {
                    this.ChangeState(LevelMode.Playing);
                }
                foreach (SpinnerEnemy entity in this.Entities)
                {
                    entity.Update(gameTime, input);
                }
                foreach (Hazard hazard in this.Hazards)
                {
                    hazard.Update(gameTime, input);
                }
                break;
            case LevelMode.Playing:
                this.Player.Update(gameTime, input);
                foreach (SpinnerEnemy entity in this.Entities)
                {
                    entity.Update(gameTime, input);
                }
                foreach (Hazard hazard in this.Hazards)
                {
                    hazard.Update(gameTime, input);
                }
                break;
            case LevelMode.Leaving:
                this.Player.Update(gameTime, input);
                foreach (SpinnerEnemy entity in this.Entities)
                {
                    entity.Update(gameTime, input);
                }
                foreach (Hazard hazard in this.Hazards)
                {
                    hazard.Update(gameTime, input);
                }
                // Leaving is the only mode that updates the controller; a crash of the player
                // moves on to Closing.
                this.Controller.Update(gameTime);
                if (this.Player.IsCrashed())
                {
                    this.ChangeState(LevelMode.Closing);
                }
                break;
            case LevelMode.Frozen:
                // Frozen may run after the player has been removed, hence the null check.
                if (this.Player != null)
                {
                    this.Player.Update(gameTime, input);
                }
                break;
            case LevelMode.Celebrating:
                this.Player.Update(gameTime, input);
                // Celebrating runs only the player until it reports finished. Modes with no case
                // here, such as Celebrated, do nothing in this switch.
                if (this.Player.IsFinished())
                {
                    this.ChangeState(LevelMode.Celebrated);
                }
                break;
            case LevelMode.Dead:
                // After the loss step at the end of Update the player is null, so Dead updates
                // only enemies, hazards and the flash.
                foreach (SpinnerEnemy entity in this.Entities)
                {
                    entity.Update(gameTime, input);
                }
                foreach (Hazard hazard in this.Hazards)
                {
                    hazard.Update(gameTime, input);
                }
                if (this.Fade != null)
                {
                    this.Fade.Update(gameTime);
                }
                break;
            case LevelMode.Closing:
                foreach (SpinnerEnemy entity in this.Entities)
                {
                    entity.Update(gameTime, input);
                }
                foreach (Hazard hazard in this.Hazards)
                {
                    hazard.Update(gameTime, input);
                }
                // Once the curtain is done, finishPending stays true until Intro or Opening runs
                // again.
                if (this.Curtain.IsDone())
                {
                    this.finishPending = true;
                }
                break;
        }
        // Input is cleared after the switch, so nothing read this frame carries into the next.
        input.Clear(InputMode.All);
        // Each queued hazard leaves both the Hazards list and the physics world.
        foreach (Hazard removed in this.Removals)
        {
            this.Hazards.Remove(removed);
            this.World.RemoveBody(removed.GetBody());
        }
        this.Removals.Clear();
        // A scheduled loss only takes effect while a player exists. The flash and sparks use the
        // player's position before the player is removed. ChangeState(Dead) runs while Player is
        // still set, so the player also receives the new mode. Then the player is dropped and the
        // timer starts for IsReadyTimeElapsed.
        if (this.pendingChange && this.Player != null)
        {
            this.Fade = new Flash(this.World, Coords.ToDisplay(this.Player.GetTopBody().GetPosition()), 1);
            for (int i = 0; i < 1; i++)
            {
                Display.Sparks.Trigger(Coords.ToDisplay(this.Player.GetTopBody().GetPosition()));
            }
            this.messageBox.Show();
            this.ChangeState(LevelMode.Dead);
            this.Player.RemoveFrom(this.World);
            this.Player = null;
            this.IsTimerRunning = true;
            this.pendingChange = false;
        }
    }

    public void ExpandBounds(Vector2 amount)
    {
        // Bounds grow only while narrower than 800, and the width is capped at 800 but the height
        // is not. With width 780 and amount (40, 40) they become 800 by 540 and the camera
        // recenters on (400, 270).
        if (this.ScreenBounds.Width >= 800)
        {
            return;
        }
        this.ScreenBounds = new Rectangle(0, 0, this.ScreenBounds.Width + (int)amount.X, this.ScreenBounds.Height + (int)amount.Y);
        if (this.ScreenBounds.Width > 800)
        {
            this.ScreenBounds.Width = 800;
        }
        Display.Resize(amount);
        this.GetCamera().Refresh();
        this.GameCamera.SetCenter(new Vector2(this.ScreenBounds.Center.X, this.ScreenBounds.Center.Y));
        this.Controller.ResetBody(amount);
    }

    public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
        Matrix projection, view;
        LevelMode mode = this.State;
        // Intro draws only the background and the centered title and subtitle, without the camera.
        if (mode == LevelMode.Intro)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(Textures.Background, new Rectangle(0, 0, 500, 500), Color.White);
            this.TitleLabel.Draw(spriteBatch, 1f);
            this.SubtitleLabel.Draw(spriteBatch, 1f);
            spriteBatch.End();
        }
        else
        {
            // The background gets its own batch without the camera transform, so it stays fixed on
            // screen while the world batch below follows the camera.
            spriteBatch.Begin();
            spriteBatch.Draw(Textures.Background, new Rectangle(0, 0, 500, 500), Color.White);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, this.GameCamera.GetTransform());
            // Deferred mode draws in call order, so later items sit on top: triggers, pickups,
            // hazards, curtain, sign, enemies, player, then the death flash and message box.
            foreach (Trigger trigger in this.Triggers)
            {
                trigger.Draw(spriteBatch);
            }
            foreach (Hazard pickup in this.Pickups)
            {
                pickup.Draw(spriteBatch);
            }
            foreach (Hazard hazard in this.Hazards)
            {
                hazard.Draw(spriteBatch);
            }
            if (this.Curtain != null)
            {
                this.Curtain.Draw(spriteBatch);
            }
            if (this.Sign != null)
            {
                this.Sign.Draw(spriteBatch);
            }
            foreach (SpinnerEnemy entity in this.Entities)
            {
                entity.Draw(spriteBatch);
            }
            if (this.Player != null)
            {
                this.Player.Draw(spriteBatch);
            }
            if (this.State == LevelMode.Dead && this.Fade != null)
            {
                this.Fade.Draw(spriteBatch);
            }
            this.messageBox.Draw(spriteBatch);
            Display.SpriteBatch.End();
            // Smoke and sparks are drawn only in Dead, after the world batch has ended.
            if (this.State == LevelMode.Dead)
            {
                Display.Smoke.Draw(gameTime, Display.SpriteBatch);
                Display.Sparks.Draw(gameTime, Display.SpriteBatch);
            }
        }
        // When the Debug flag is on, the physics overlay draws in every mode with the camera's
        // projection and transform.
        if (Debug.ShowPhysics)
        {
            projection = this.GameCamera.GetProjection();
            view = this.GameCamera.GetTransform();
            this.DebugOverlay.Render(ref projection, ref view);
        }
    }

    public virtual void ResetEntities()
    {
        // Each enemy releases its sound; subclasses may override this.
        foreach (SpinnerEnemy entity in this.Entities)
        {
            entity.ReleaseSound();
        }
    }

    public virtual void UnloadContent()
    {
    }

    public void ScheduleLevelChange(int level, EventKind save)
    {
        // Restarts the ready clock and defers the loss to the end of the next Update.
        this.elapsed = TimeSpan.Zero;
        this.Save = save;
        this.pendingChange = true;
        this.IsTimerRunning = true;
    }

    public virtual void ChangeState(LevelMode mode)
    {
        this.State = mode;
        if (this.Curtain != null)
        {
            this.Curtain.OnModeChanged(this.State);
        }
        if (this.Player != null)
        {
            this.Player.SetMode(this.State);
        }
        // Entering Playing hands every collected dialogue to the player in list order. The player
        // must exist at that point, and entering Playing a second time queues the whole list
        // again.
        if (mode == LevelMode.Playing)
        {
            foreach (Dialogue dialogue in this.Dialogues)
            {
                this.Player.QueueDialogue(dialogue);
            }
        }
    }

    protected void HandleCollision(CollisionInfo info, ref ContactInfo contact)
    {
        Collider first = info.FixtureA;
        Collider second = info.FixtureB;
        // Only bodies with user data take part. The casts below treat that data as a Faction and
        // would throw for any other object.
        if (first.GetBody().GetUserData() == null || second.GetBody().GetUserData() == null)
        {
            return;
        }
        Faction firstFaction = (Faction)first.GetBody().GetUserData();
        Faction secondFaction = (Faction)second.GetBody().GetUserData();
        // The player's body never collides with a one-way platform; the contact is switched off
        // for this step.
        if (firstFaction == Faction.PlayerBody && secondFaction == Faction.OneWayPlatform || firstFaction == Faction.OneWayPlatform && secondFaction == Faction.PlayerBody)
        {
            info.SetEnabled(false);
            return;
        }
        // For the wheel, platformTop is the platform's display Y plus 10. The contact is switched
        // off when the wheel's Y exceeds platformTop minus the half length minus 10. With platform
        // Y 300 and half length 15 the limit is 285: a wheel at 290 passes through, while one at
        // 280 keeps the contact.
        if (firstFaction == Faction.PlayerWheel && secondFaction == Faction.OneWayPlatform || firstFaction == Faction.OneWayPlatform && secondFaction == Faction.PlayerWheel)
        {
            Vector2 wheelPosition;
            float platformTop = 0f;
            if (firstFaction == Faction.PlayerWheel)
            {
                wheelPosition = Coords.ToDisplay(first.GetBody().GetPosition());
                platformTop = Coords.ToDisplay(second.GetBody().GetPosition().Y) + 10f;
            }
            else
            {
                wheelPosition = Coords.ToDisplay(second.GetBody().GetPosition());
                platformTop = Coords.ToDisplay(first.GetBody().GetPosition().Y) + 10f;
            }
            this.Player.GetHalfLength();
            if (wheelPosition.Y > platformTop - this.Player.GetHalfLength() - 10d)
            {
                info.SetEnabled(false);
            }
        }
    }
}
