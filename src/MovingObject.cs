/*
 * Abstract base for a two-body physics object: a top box and a lower pillar box, each given half
 * the density, joined by a motorized revolute joint that keeps the two from colliding. Subclasses
 * supply Update and Draw, and use the stored force, jump offset, damping and particle effects;
 * SetSpring retunes the pillar's friction and the joint motor after construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;


public abstract class MovingObject
{
    protected PhysicsBox topBody;
    protected PhysicsBox bottomBody;
    protected RevoluteJoint hinge;
    protected float force;
    protected bool isJumping;
    protected bool isFinished;
    protected Vector2 spriteSize;
    protected Vector2 tipPoint;
    protected Vector2 restPoint;
    private float halfLength;
    protected List<Particle> effects;
    protected DateTime startTime = DateTime.Now;
    protected Vector2 jumpForce = Vector2.Zero;
    protected float damping = 1.5f;

    public abstract void Update(GameTime gameTime, InputState inputState);

    public abstract void Draw(SpriteBatch spriteBatch);

    public MovingObject(Context context, float density, Vector2 inPlanePos, Vector2 spriteSize, Vector2 tipPoint, Vector2 restPoint, float launchHeight)
    {
        isFinished = false;
        isJumping = false;
        effects = new List<Particle>();
        this.spriteSize = spriteSize;
        this.restPoint = restPoint;
        this.tipPoint = tipPoint;
        Vector2 topSize = new Vector2(tipPoint.X, launchHeight);
        // Half the gap between the tip and the launch height. For example, tipPoint.Y 10 and
        // launchHeight 4 give 3, so the pillar is built with 6 and placed at an offset of (0, 10 -
        // 4 + 3 = 9) from the top body.
        halfLength = (this.tipPoint.Y - launchHeight) / 2f;

        topBody = new PhysicsBox(context, topSize, density / 2f, BodyType.Dynamic);
        topBody.SetPosition(inPlanePos);

        bottomBody = new PhysicsBox(context, halfLength * 2f, density / 2f, BodyType.Dynamic);
        Vector2 pillarShift = new Vector2(0, this.tipPoint.Y - launchHeight + halfLength);
        bottomBody.SetPosition(topBody.GetPosition() + pillarShift);
        bottomBody.GetBody().SetFriction(1.2f);

        JointFactory.CreateJoint(context, topBody.GetBody());
        hinge = JointFactory.CreateJoint(context, topBody.GetBody(), bottomBody.GetBody(), Vector2.Zero);
        hinge.SetCollideConnected(false);
        hinge.SetMotorEnabled(true);
    }

    public bool IsFinished()
    {
        return isFinished;
    }

    public Body GetTopBody()
    {
        return topBody.GetBody();
    }

    public Body GetBottomBody()
    {
        return bottomBody.GetBody();
    }

    public float GetHalfLength()
    {
        return halfLength;
    }

    public void AddEffect(Particle effect)
    {
        effects.Add(effect);
    }

    /// <summary>
    /// Only switches particles off; they stay in the list.
    /// </summary>
    public void DisableEffects()
    {
        foreach (Particle effect in effects)
        {
            effect.isEnabled = false;
        }
    }

    /// <summary>
    /// Stores values for subclasses; nothing is applied to a body here.
    /// </summary>
    public void SetForce(float f, Vector2 offset)
    {
        force = f;
        jumpForce = offset;
    }

    public void SetSpring(float friction, float d, float speed, float torque)
    {
        damping = d;
        bottomBody.GetBody().SetFriction(friction);
        hinge.SetMotorSpeed(speed);
        hinge.SetMaxMotorTorque(torque);
    }
}
