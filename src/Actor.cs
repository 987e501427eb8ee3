/*
 * Drives a character made of two physics bodies joined by a motorised hinge. Each Update takes
 * moves from player input or an attached EnemyBrain, sets the hinge motor speed and picks an
 * animation. A contact handler on the bottom body reacts to landings. SetMode decides whether the
 * actor is active and visible, and Update steers it only while active. A Use action plays the Use
 * animation and fires every registered Lever when that animation reaches its key frame. A hazard
 * hit removes both bodies from the level's world, and from then on Update does nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public sealed class Actor : MovingObject
{
    DialogueBuilder dialogue;

    AnimationSet animations;

    bool active;
    bool visible;
    /// <summary>
    /// Value of active at the end of the previous Update; comparing it with active detects the
    /// frame on which the actor becomes active.
    /// </summary>
    bool wasActive;
    /// <summary>
    /// While true, input and brain actions are ignored and Update only watches the running
    /// animation until it is Idle or done.
    /// </summary>
    bool busy;

    /// <summary>
    /// Levers whose ProcessInput is called when a Use animation reaches its key frame.
    /// </summary>
    List<Lever> triggers;

    /// <summary>
    /// Each one is tested every Update through HandleCollisionWith, and any true result crashes the
    /// actor.
    /// </summary>
    List<StateMachine> hazards;

    Level level;

    bool hasBrain;

    EnemyBrain brain;

    bool braking;
    bool destroyed;
    bool crashed;
    /// <summary>
    /// Set when Use starts so the levers fire once per Use, at the key frame, rather than on every
    /// busy frame.
    /// </summary>
    bool pendingTrigger;

    /// <summary>
    /// Multiplier applied to vertical speed when HandleContact pushes drop platforms down; 4 unless
    /// SetDropSpeed changes it.
    /// </summary>
    int dropSpeed;

    /// <summary>
    /// Largest bottom-body vertical velocity seen by HandleContact while the level is Playing or
    /// Leaving; this class only ever raises it.
    /// </summary>
    public float MaxFallSpeed;

    public Actor(Context context, Level level, Vector2 position)
        : base(context, 2f, position, new Vector2(SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), new Vector2(20f, 66f), new Vector2(12f, 0f), 44f)
    {
        this.triggers = new List<Lever>();
        this.hazards = new List<StateMachine>();

        this.level = level;

        this.animations = SpriteAnimations.BuildMainAnimations();

        this.dialogue = new DialogueBuilder(level);

        this.SetForce(1f, new Vector2(0.0f, -.400f));

        this.SetSpring(5f, 1.5f, 3f, 10f);
        // The motor stays off until the player is in play, so it stands at the door meanwhile.
        this.hinge.SetMotorSpeed(0f);

        // Both bodies are tagged with a Faction so HandleContact can cast the user data on each
        // side of a contact.
        this.topBody.GetBody().SetUserData(Faction.PlayerBody);
        this.bottomBody.GetBody().SetUserData(Faction.PlayerWheel);

        this.active = false;
        this.busy = false;
        this.crashed = false;
        this.destroyed = false;

        // Only the bottom body gets this handler, so landings, impacts and drop-platform pushes
        // come from its contacts alone.
        this.bottomBody.GetBody().AddCollisionHandler(new Callback(this.HandleContact));

        this.animations.Play(AnimationKey.Idle);
        this.dropSpeed = 4;
    }

    public Actor(Context context, Level level, Vector2 position, EnemyBrain brain)
        : this(context, level, position)
    {
        // Unlike AttachController, this leaves active false, so the brain is not consulted until
        // SetMode or SetActive turns the actor on.
        this.hasBrain = true;
        this.brain = brain;
    }

    public bool IsAnimationDone()
    {
        return this.animations.IsDone();
    }

    public void AttachController(EnemyBrain brain)
    {
        this.hasBrain = true;
        this.brain = brain;
        this.active = true;
    }

    public void RefreshView()
    {
        this.dialogue.ClearQueue();
    }

    public void SetDropSpeed(int dropSpeed)
    {
        this.dropSpeed = dropSpeed;
    }

    public void AddTrigger(Lever trigger)
    {
        this.triggers.Add(trigger);
    }

    public void AddHazard(StateMachine hazard)
    {
        this.hazards.Add(hazard);
    }

    public void SetBraking(bool braking)
    {
        this.braking = braking;
    }

    public bool IsCrashed()
    {
        return this.crashed;
    }

    public void SetMode(LevelMode mode)
    {
        // Each listed mode sets active and visible; a mode without a case, such as Leaving, leaves
        // both unchanged.
        switch (mode)
        {
            case LevelMode.Menu:
                this.SetActive(false);
                this.visible = false;
                break;
            case LevelMode.Intro:
                this.SetActive(false);
                this.visible = true;
                this.animations.Play(AnimationKey.Idle);
                break;
            case LevelMode.Playing:
                this.SetActive(true);
                this.visible = true;
                this.animations.Play(AnimationKey.Idle);
                break;
            case LevelMode.Paused:
                this.SetActive(false);
                this.visible = false;
                break;
            case LevelMode.Crashed:
                this.SetActive(false);
                this.visible = false;
                // destroyed is not cleared anywhere after construction, so from here Update and
                // Draw return at once.
                this.destroyed = true;
                Audio2.Play();
                break;
            case LevelMode.Cutscene:
                this.SetActive(false);
                this.visible = true;
                break;
            case LevelMode.Controlled:
                this.SetActive(true);
                this.visible = true;
                break;
            case LevelMode.Finished:
                this.SetActive(false);
                this.visible = false;
                break;
        }
    }

    public void SetAnimation(AnimationKey animation)
    {
        this.animations.Play(animation);
    }

    public bool IsActive()
    {
        return this.active;
    }

    public void SetActive(bool active)
    {
        this.active = active;
    }

    public void QueueDialogue(Dialogue message)
    {
        this.dialogue.Enqueue(message);
    }

    public void SetAnimationIndex(int index)
    {
        this.animations.Play(index);
    }

    public override void Update(GameTime gameTime, InputState input)
    {
        // A crashed or destroyed actor skips everything below, including the animation update and
        // the wasActive bookkeeping.
        if (this.destroyed || this.crashed)
        {
            return;
        }

        // Dialogue follows the top body and effects follow the bottom body, both converted from
        // simulation to display coordinates.
        this.dialogue.PlaceAt(Coords.ToDisplay(this.GetTopBody().GetPosition()));
        this.dialogue.Update(gameTime, input);

        foreach (var effect in this.effects)
        {
            effect.Update(Coords.ToDisplay(this.bottomBody.GetBody().GetPosition()), gameTime);
        }

        foreach (var hazard in this.hazards)
        {
            // The loop keeps going after a hit, so later hazards are still tested this frame; the
            // early return above stops all work from the next Update on.
            if (hazard.HandleCollisionWith(this))
            {
                this.crashed = true;
                this.RemoveFrom(this.level.GetWorld());
            }
        }

        // A jump ends once the bottom body's vertical speed falls below 0.05, ten times looser
        // than the 0.005 needed to start one.
        if (this.isJumping && System.Math.Abs(this.GetBottomBody().LinearVelocity.Y) < 0.05f)
        {
            this.isJumping = false;
            this.animations.Play(AnimationKey.Idle);
        }

        if (this.active)
        {
            // On the first active frame nothing is steered: busy is raised, so input and brain are
            // not read until the current animation is Idle or done.
            if (!this.wasActive)
            {
                this.busy = true;
            }
            else if (this.busy)
            {
                // Levers fire on the frame the Use animation hits its key frame, and
                // pendingTrigger is then cleared so later busy frames skip this.
                if (this.pendingTrigger && this.animations.Current == AnimationKey.Use && this.animations.IsAtKeyFrame())
                {
                    foreach (var trigger in this.triggers)
                    {
                        trigger.ProcessInput();
                    }
                    this.pendingTrigger = false;
                }

                if (this.animations.Current == AnimationKey.Idle)
                {
                    this.busy = false;
                }

                // A finished animation also ends busy and falls back to Idle.
                if (this.animations.IsDone())
                {
                    this.busy = false;
                    this.animations.Play(AnimationKey.Idle);
                }
            }
            else if (this.hasBrain)
            {
                // The brain gets the bottom body's display position and returns a Direction; any
                // value not handled below leaves the motor speed and animation as they were.
                var moveState = this.brain.PerformAction(gameTime, Coords.ToDisplay(this.bottomBody.GetBody().GetPosition()));
                if (moveState == Direction.None)
                {
                    this.hinge.SetMotorSpeed(0.0f);
                    this.animations.Play(AnimationKey.Idle);
                }
                else if (moveState == Direction.Down)
                {
                    this.hinge.SetMotorSpeed(0.0f);
                    this.animations.Play(AnimationKey.Stand);
                }
                else if (moveState == Direction.Left)
                {
                    // Motor speed is 2π times damping, negative for left; with damping 2 that is
                    // about -12.57.
                    this.hinge.SetMotorSpeed(-MathHelper.TwoPi * this.damping);
                    this.animations.Play(AnimationKey.Walk);
                    this.isFinished = true;
                }
                else if (moveState == Direction.Right)
                {
                    this.hinge.SetMotorSpeed(MathHelper.TwoPi * this.damping);
                    this.animations.Play(AnimationKey.Walk);
                    this.isFinished = false;
                }
                else if (moveState == Direction.Use)
                {
                    // Same steps as the player's Use branch: stop the motor, play Use, enter busy
                    // and arm the lever trigger.
                    this.braking = false;
                    this.hinge.SetMotorSpeed(0.0f);
                    this.animations.Play(AnimationKey.Use);
                    this.busy = true;
                    this.pendingTrigger = true;
                }
            }
            else
            {
                // With none of the four keys held the motor stops and braking is cleared; Idle is
                // not forced mid-jump, so the Jump animation keeps playing.
                if (!input.IsDown(InputMode.Left) && !input.IsDown(InputMode.Right) && !input.IsDown(InputMode.Jump) && !input.IsDown(InputMode.Use))
                {
                    this.hinge.SetMotorSpeed(0.0f);
                    this.braking = false;
                    if (!this.isJumping)
                    {
                        this.animations.Play(AnimationKey.Idle);
                    }
                }
                else if (input.IsDown(InputMode.Use))
                {
                    // Use wins over movement and jump when held together, because this branch is
                    // tested before the movement branch.
                    this.braking = false;
                    this.hinge.SetMotorSpeed(0.0f);
                    this.animations.Play(AnimationKey.Use);
                    this.busy = true;
                    this.pendingTrigger = true;
                }
                else
                {
                    // Left and Right are checked in turn, so with both held, Right's motor speed
                    // and isFinished value are the ones kept.
                    if (input.IsDown(InputMode.Left))
                    {
                        this.hinge.SetMotorSpeed(-MathHelper.TwoPi * this.damping);
                        if (!this.isJumping)
                        {
                            // braking comes from SetBraking and swaps Walk for Brake while moving
                            // on the ground.
                            if (this.braking)
                            {
                                this.animations.Play(AnimationKey.Brake);
                            }
                            else
                            {
                                this.animations.Play(AnimationKey.Walk);
                            }
                        }

                        this.isFinished = true;
                    }

                    if (input.IsDown(InputMode.Right))
                    {
                        this.hinge.SetMotorSpeed(MathHelper.TwoPi * this.damping);
                        if (!this.isJumping)
                        {
                            if (this.braking)
                            {
                                this.animations.Play(AnimationKey.Brake);
                            }
                            else
                            {
                                this.animations.Play(AnimationKey.Walk);
                            }
                        }

                        this.isFinished = false;
                    }

                    // A jump needs a fresh press and an almost still vertical velocity, so holding
                    // the key or pressing in mid-air does nothing, and it is never reached while
                    // Use is held.
                    if (input.JustPressed(InputMode.Jump) && System.Math.Abs(this.GetBottomBody().LinearVelocity.Y) < .005f)
                    {
                        this.braking = false;
                        // The horizontal push follows the current motor speed: at 2π (damping 1)
                        // it is about 0.063, and 0 if the motor is stopped.
                        this.jumpForce.X = this.hinge.GetMotorSpeed() * .01f;
                        this.topBody.GetBody().ApplyForce(ref this.jumpForce);
                        this.startTime = DateTime.Now;
                        this.animations.Play(AnimationKey.Jump);
                        this.isJumping = true;
                    }
                }
            }
        }

        // Animations advance on every frame that is not crashed or destroyed, even while inactive.
        this.animations.Update(gameTime);

        // Stored last so the next Update can detect the change from inactive to active.
        this.wasActive = this.active;
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        // A crashed actor that is not destroyed is still drawn; only hidden or destroyed actors
        // are skipped.
        if (!this.visible || this.destroyed)
        {
            return;
        }
        Rectangle rect = Rectangle.Empty;
        if (this.isFinished)
        {
            // Top-left is the body centre minus half its size and restPoint, raised one pixel. The
            // size comes from spriteSize.
            rect = new Rectangle((int)(topBody.GetPosition().X - topBody.GetSize().X / 2f - restPoint.X), (int)(topBody.GetPosition().Y - topBody.GetSize().Y / 2f - restPoint.Y - 1f), (int)spriteSize.X, (int)spriteSize.Y);
        }
        else
        {
            rect = new Rectangle((int)(topBody.GetPosition().X - topBody.GetSize().X / 2f - restPoint.X), (int)(topBody.GetPosition().Y - topBody.GetSize().Y / 2f - restPoint.Y - 1f), (int)spriteSize.X, (int)spriteSize.Y);
        }

        // isFinished, set true by left and false by right movement in Update, is passed through to
        // the animation draw call.
        this.animations.Draw(spriteBatch, rect, 0.0f, this.isFinished, Color.White);

        this.dialogue.DrawText(spriteBatch);

        // Effects are updated on every Update but drawn only when Debug.Enabled is set.
        if (Debug.Enabled)
        {
            foreach (var effect in this.effects)
            {
                effect.Draw(spriteBatch);
            }
        }
    }

    public void RemoveFrom(Context context)
    {
        // Update calls this with the level's world after a hazard hit.
        context.RemoveBody(this.GetTopBody());
        context.RemoveBody(this.GetBottomBody());
    }

    public bool HandleContact(Collider first, Collider second, CollisionInfo contact)
    {
        // A contact with an untagged body, or any contact outside Playing and Leaving, returns
        // true with no further handling.
        if (first.GetBody().GetUserData() == null || second.GetBody().GetUserData() == null || (this.level.GetState() != LevelMode.Playing && this.level.GetState() != LevelMode.Leaving))
        {
            return true;
        }

        Faction firstFaction = (Faction)first.GetBody().GetUserData();
        Faction secondFaction = (Faction)second.GetBody().GetUserData();

        // isPlayer holds when either side is PlayerWheel or the default (zero) Faction value.
        bool isPlayer = firstFaction == default(Faction) || firstFaction == Faction.PlayerWheel || (secondFaction == default(Faction) || secondFaction == Faction.PlayerWheel);
        // Every platform kind and Walls count as a platform for the impact check below.
        bool isPlatform = firstFaction == Faction.OneWayPlatform || firstFaction == Faction.SolidPlatform || secondFaction == Faction.OneWayPlatform || secondFaction == Faction.SolidPlatform ||
            firstFaction == Faction.DropPlatform || secondFaction == Faction.DropPlatform || firstFaction == Faction.ScreenDropPlatform || secondFaction == Faction.ScreenDropPlatform ||
            (firstFaction == Faction.Walls || secondFaction == Faction.Walls);

        var velocity = this.GetBottomBody().LinearVelocity;

        if (velocity.Y > this.MaxFallSpeed)
        {
            this.MaxFallSpeed = velocity.Y;
        }

        if (isPlayer)
        {
            // A hard landing schedules an Impact level change of the truncated vertical speed
            // divided by 3 in integer arithmetic: speed 10.8 gives 10 / 3 = 3, and just over 4
            // gives 1.
            if (isPlatform && velocity.Y > 4f)
            {
                this.level.ScheduleLevelChange((int)velocity.Y / 3, EventKind.Impact);
            }
        }

        // Above speed 1, a drop platform on either side moves down by speed times dropSpeed in
        // display units, converted to simulation units, so speed 2 and dropSpeed 4 give 8. Only
        // one side moves, and the first is checked before the second.
        if (velocity.Y > 1f)
        {
            if (firstFaction == Faction.DropPlatform || firstFaction == Faction.ScreenDropPlatform)
            {
                first.GetBody().SetPosition(new Vector2(first.GetBody().GetPosition().X, first.GetBody().GetPosition().Y + Coords.ToSimulation(velocity.Y * this.dropSpeed)));
            }
            else if (secondFaction == Faction.DropPlatform || secondFaction == Faction.ScreenDropPlatform)
            {
                second.GetBody().SetPosition(new Vector2(second.GetBody().GetPosition().X, second.GetBody().GetPosition().Y + Coords.ToSimulation(velocity.Y * this.dropSpeed)));
            }

            if (firstFaction == Faction.ScreenDropPlatform || secondFaction == Faction.ScreenDropPlatform)
            {
                // A screen-drop platform also grows the level bounds downward by the same
                // display-unit amount, passed without conversion.
                this.level.ExpandBounds(new Vector2(0f, velocity.Y * this.dropSpeed));
            }
        }

        return true; 
    }
}
