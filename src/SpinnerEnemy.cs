/*
 * An enemy driven by an EnemyBrain turns its hinge motor toward the Direction the brain returns
 * and loops a motion sound while it spins. In its waiting state it ignores the brain until the
 * player comes close, and under a global Features condition it freezes in its alarm pose. Contact
 * with the player's bodies schedules a Killed level change unless the current animation is Alarm1
 * or the mission is completed. ReleaseSound disposes the sound instance, and Update guards each of
 * its sound calls with IsDisposed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public sealed class SpinnerEnemy : MovingObject
{
    private AnimationSet anim;
    private EnemyBrain brain;
    private Level level;
    private Actor player;
    private SoundEffectInstance motionBeep;
    /// <summary>
    /// When true, Update skips the brain and only checks whether to leave this state; SetWaiting
    /// changes it and picks the matching animation.
    /// </summary>
    private bool alarmSituation;

    public SpinnerEnemy(Context context, Level level, Vector2 start, EnemyBrain brain)
        : base(context, 2f, start, new Vector2(SpriteAnimations.FrameWidth, SpriteAnimations.FrameHeight), new Vector2(20f, 40f), new Vector2(12f, 22f), 22f)
    {
        this.level = level;
        anim = SpriteAnimations.BuildShortAnimations();
        this.brain = brain;
        player = level.GetPlayer();
        SetForce(1.0f, new Vector2(0f, -0.4f));
        SetSpring(1.2f, 1.5f, 3f, 10f);
        // The motor stays off until the brain first turns it, so the spinner waits where it starts.
        hinge.SetMotorSpeed(0f);
        alarmSituation = false;
        // Tagging both bodies as Faction.Enemy lets OnContact identify them, since it does nothing
        // for bodies without user data.
        topBody.GetBody().SetUserData(Faction.Enemy);
        bottomBody.GetBody().SetUserData(Faction.Enemy);
        topBody.GetBody().AddCollisionHandler(new Callback(OnContact));
        bottomBody.GetBody().AddCollisionHandler(new Callback(OnContact));
        motionBeep = Audio2.CreateInstance(FrameFlag.GAME_ENEMY_DETECT);
        // Looping means one Play keeps sounding until Update stops it.
        motionBeep.IsLooped = true;
    }

    /// <summary>
    /// The factor multiplies the current volume, so calls compound: starting at 1.0, two calls with
    /// 0.5 leave 0.25. A playing sound is stopped and played again around the change.
    /// </summary>
    public void ScaleMotorVolume(float slowDown)
    {
        bool flag = false;
        if (motionBeep.State == SoundState.Playing)
        {
            motionBeep.Stop();
            flag = true;
        }
        motionBeep.Volume = motionBeep.Volume * slowDown;
        if (flag)
            motionBeep.Play();
    }

    public bool IsWaiting() { return alarmSituation; }

    public void SetWaiting(bool alarm)
    {
        alarmSituation = alarm;
        if (alarmSituation)
            anim.Play(AnimationKey.Alarm1);
        else
            anim.Play(AnimationKey.Normal1);
    }

    public void ReleaseSound()
    {
        // The instance is disposed whether it is playing or not, so every later use checks
        // IsDisposed first.
        if (!motionBeep.IsDisposed)
        {
            motionBeep.Stop();
            motionBeep.Dispose();
        }
    }

    public override void Update(GameTime time, InputState c)
    {
        anim.Update(time);

        if (alarmSituation)
        {

            // Leaving the waiting state needs both a positive Features.agi and the player within
            // 100 units; the return means the brain is first consulted on the next Update.
            if (Features.agi > 0f && Vector2.Distance(topBody.GetPosition(), Coords.ToDisplay(player.GetTopBody().GetPosition())) < 100f)
            {
                SetWaiting(false);
                return;
            }
        }
        else
        {
            // While this global condition holds the enemy stands still in Alarm1, which also makes
            // contact harmless, and its motor sound stops until it turns again.
            if (Features.agl && Features.agj == 0)
            {
                this.hinge.SetMotorSpeed(0f);
                anim.Play(AnimationKey.Alarm1);
                if (!motionBeep.IsDisposed && motionBeep.State == SoundState.Playing)
                    motionBeep.Stop();
                return;
            }
            // The brain gets the bottom body's position in display units.
            Direction move_angular = brain.PerformAction(time, Coords.ToDisplay(bottomBody.GetBody().GetPosition()));
            // NONE and STAYING both stop the motor and the sound and differ only in the pose:
            // Normal1 here, Alarm1 below, which OnContact treats as harmless.
            if (move_angular == Direction.NONE)
            {
                hinge.SetMotorSpeed(0f);
                anim.Play(AnimationKey.Normal1);
                if (!motionBeep.IsDisposed && motionBeep.State == SoundState.Playing)
                    motionBeep.Stop();
            }
            else if (move_angular == Direction.STAYING)
            {
                hinge.SetMotorSpeed(0f);
                anim.Play(AnimationKey.Alarm1);
                if (!motionBeep.IsDisposed && motionBeep.State == SoundState.Playing)
                    motionBeep.Stop();
            }
            else if (move_angular == Direction.MovementRight)
            {
                // Both spin branches scale the same rate by 2π and differ only in sign; isFinished
                // mirrors the sprite to match the direction.
                hinge.SetMotorSpeed(damping * MathHelper.TwoPi);
                anim.Play(AnimationKey.Spin1);
                isFinished = false;

                // Playing only from Stopped keeps the looping sound from restarting every frame; a
                // paused instance is left paused.
                if (!motionBeep.IsDisposed && motionBeep.State == SoundState.Stopped)
                    motionBeep.Play();
            }
            else if (move_angular == Direction.MovementLeft)
            {
                hinge.SetMotorSpeed(-MathHelper.TwoPi * damping);
                anim.Play(AnimationKey.Spin1);
                isFinished = true;
                if (!motionBeep.IsDisposed && motionBeep.State == SoundState.Stopped)
                    motionBeep.Play();
            }
        }
    }

    public override void Draw(SpriteBatch batchdraw)
    {
        // For example, a top body at (100, 50) with size (12, 22) and restPoint (4, 10) gives x =
        // 100 - 6 - 4 = 90 and y = 50 - 11 - 10 + 2 = 31.
        Rectangle sourceRec = new Rectangle((int)(topBody.GetPosition().X - (topBody.GetSize().X / 2f) - restPoint.X), (int)(topBody.GetPosition().Y - (topBody.GetSize().Y / 2f) - restPoint.Y + 2f), (int)spriteSize.X, (int)spriteSize.Y);
        // isFinished set by the spin branches chooses whether the sprite is mirrored.
        anim.Draw(batchdraw, sourceRec, 0f, isFinished, Color.White);
        if (Debug.Enabled)
        {
            // Effect particles are drawn only while Debug.Enabled is set.
            foreach (Particle dyn in effects)
            {
                dyn.Draw(batchdraw);
            }
        }
    }


    public bool OnContact(Collider theOtherGuy, Collider thisGuy, CollisionInfo type)
    {
        // Untagged bodies or a completed mission end the handler before any faction test.
        if (theOtherGuy.GetBody().GetUserData() == null || thisGuy.GetBody().GetUserData() == null || level.GetState() == LevelMode.Mission_Completed)
        {
            return true;
        }

        //determine first objects:
        Faction c1obj_type = (Faction)theOtherGuy.GetBody().GetUserData();
        Faction c2obj_type = (Faction)thisGuy.GetBody().GetUserData();

        //check now what is colliding:
        bool c1is_player = (c1obj_type == Faction.Player || c1obj_type == Faction.PlayerWheel || c2obj_type == Faction.Player || c2obj_type == Faction.PlayerWheel);
        bool c1is_enemy = (c1obj_type == Faction.Enemy || c2obj_type == Faction.Enemy);

        if (c1is_player)
        {
            // Touching the player is fatal except while the Alarm1 animation is current.
            if (c1is_enemy && anim.Current != AnimationKey.Alarm1)
            {
                level.ScheduleLevelChange(3, EventKind.Killed);
            }
        }
        return true;
    }
}
