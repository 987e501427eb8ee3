/*
 * Fires once, queuing its Dialogue actions on an Actor. An area trigger fires when the player's
 * position, truncated to whole pixels, falls inside area; a timed trigger fires once more than
 * delay has passed. Nothing happens while isEnabled is false, and a timed trigger's clock only
 * runs while it is enabled.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public sealed class Particle
{
    private Rectangle area;
    private List<Dialogue> actions;
    private bool triggered;
    private Actor actor;
    private bool isTimed;
    private TimeSpan delay;
    private TimeSpan elapsed;
    public bool isEnabled;

    public Particle(Rectangle area, Actor actor)
    {
        this.area = area;
        this.triggered = false;
        this.actor = actor;
        this.actions = new List<Dialogue>();
        this.isTimed = false;
        this.isEnabled = true;
    }

    public Particle(Actor actor, TimeSpan delay)
    {
        // The timed form has an empty area, so Draw shows nothing for it.
        this.area = new Rectangle(0, 0, 0, 0);
        this.isTimed = true;
        this.delay = delay;
        this.elapsed = TimeSpan.Zero;
        this.triggered = false;
        this.actor = actor;
        this.actions = new List<Dialogue>();
        this.isEnabled = true;
    }

    public void AddAction(Dialogue action)
    {
        this.actions.Add(action);
    }

    public void Update(Vector2 playerPosition, GameTime gameTime)
    {
        if (this.isEnabled && !this.triggered)
        {
            if (this.isTimed)
            {
                this.elapsed += gameTime.ElapsedGameTime;
                if (this.elapsed > this.delay)
                {
                    // The trigger flag is never cleared, so the actions are queued at most once.
                    // RefreshView runs before the actions are queued, in the order they were added.
                    this.triggered = true;
                    this.actor.RefreshView();
                    foreach (Dialogue action in this.actions)
                    {
                        this.actor.QueueDialogue(action);
                    }
                }
            }
            else if (this.area.Contains(new Point((int) playerPosition.X, (int) playerPosition.Y)))
            {
                this.triggered = true;
                this.actor.RefreshView();
                foreach (Dialogue action in this.actions)
                {
                    this.actor.QueueDialogue(action);
                }
            }
        }
    }

    /// <summary>
    /// Fills the trigger area in purple, which shows where an area trigger lies.
    /// </summary>
    public void Draw(SpriteBatch spriteBatch)
    {
        spriteBatch.Draw(Textures.Pixel, this.area, Color.Purple);
    }
}
