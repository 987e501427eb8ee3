/*
 * Builds small physics worlds directly and steps them at a fixed 1/60 s, checking where bodies
 * come to rest, how contacts and their callbacks fire, how joints hold, and that a world survives
 * being saved and read back. Positions are kept in simulation units; expected values are given in
 * pixels and converted through Coords, at 100 px per unit. PhysicsTests needs no running game.
 * DebugViewTests and UnusedPartTests render through the shared game's graphics device, or move its
 * window, so they run inside the Game collection's Run.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

/// <summary>
/// The dynamics of the engine: worlds stepped at 60 Hz with the game's gravity, its player pair,
/// contacts and their callbacks, the present joints and the world file. Simulation units, +Y down;
/// expectations in pixels go through Coords.
/// </summary>
public class PhysicsTests
{
    /// <summary>
    /// One step of the fixed timestep, matching the game's 60 frames per second.
    /// </summary>
    private const float Dt = 1f / 60f;

    /// <summary>
    /// The player's two bodies and hinge with the player's own numbers (Actor's constructor).
    /// </summary>
    private sealed class Walker : MovingObject
    {
        public Walker(Context world, Vector2 position)
            : base(world, 2f, position, new Vector2(44f, 69f), new Vector2(20f, 66f), new Vector2(12f, 0f), 44f)
        {
            SetSpring(5f, 1.5f, 0f, 10f);
        }

        public RevoluteJoint Hinge
        {
            // The base class keeps the hinge protected; this property lets the tests drive its
            // motor.
            get { return hinge; }
        }

        /// <summary>
        /// Update and Draw do nothing, so only the world's steps move the walker.
        /// </summary>
        public override void Update(GameTime gameTime, InputState inputState)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
        }
    }

    private static void Run(Context world, float seconds)
    {
        // The step count is seconds divided by Dt, rounded. For example, 1.5 s gives 90 steps.
        for (int i = 0; i < (int)Math.Round(seconds / Dt); i++)
        {
            world.Step(Dt);
        }
    }

    /// <summary>
    /// A static floor whose top is at y = 4 (400 px).
    /// </summary>
    private static Body Floor(Context world)
    {
        // A 500 × 20 px box centred at y 410 spans 400–420 px, so its top is at 400.
        PhysicsBox floor = new PhysicsBox(world, new Vector2(500f, 20f), 1f, BodyType.Static);
        floor.SetPosition(new Vector2(250f, 410f));
        return floor.GetBody();
    }

    /// <summary>
    /// The level walls' outline: the 500 px square.
    /// </summary>
    private static Polygon Room()
    {
        // In simulation units these corners are (0, 5), (5, 5), (5, 0) and (0, 0).
        return new Polygon { Coords.ToSimulation(new Vector2(0f, 500f)), Coords.ToSimulation(new Vector2(500f, 500f)), Coords.ToSimulation(new Vector2(500f, 0f)), Vector2.Zero };
    }

    private static Body Crate(Context world, Vector2 positionPx)
    {
        // A 40 × 40 px box, so at rest its centre sits 20 px above whatever holds it.
        PhysicsBox crate = new PhysicsBox(world, new Vector2(40f, 40f), 1f, BodyType.Dynamic);
        crate.SetPosition(positionPx);
        return crate.GetBody();
    }

    private static Body Box(Context world, Vector2 position, float halfWidth, float halfHeight)
    {
        // Unlike Crate, the size here is given in simulation units as half extents.
        Body body = BodyFactory.CreateBody(world);
        Polygon2 shape = new Polygon2(1f);
        shape.SetAsBox(halfWidth, halfHeight);
        body.SetShape(shape);
        body.SetBodyType(BodyType.Dynamic);
        body.SetPosition(position);
        return body;
    }

    [Fact]
    public void ABoxFallsAndComesToRestOnAFloorAndOnTheWallChain()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        Body onFloor = Crate(world, new Vector2(150f, 300f));
        Polygon room = Room();
        BodyFactory.CreateBody(world, room);
        Body onWall = Crate(world, new Vector2(250f, 450f));
        Run(world, 3f);
        // The crate on the floor rests at 400 − 20 = 380 px. The crate on the wall chain rests at
        // 500 − 20 = 480 px.
        Assert.InRange(Coords.ToDisplay(onFloor.GetPosition().Y), 377f, 380f);
        Assert.InRange(Coords.ToDisplay(onWall.GetPosition().Y), 477f, 480f);
        // A further second of steps checks that both crates stay settled, not just passing through
        // the right height.
        for (int i = 0; i < 60; i++)
        {
            world.Step(Dt);
            Assert.True(Math.Abs(onFloor.LinearVelocity.Y) < 0.005f && Math.Abs(onWall.LinearVelocity.Y) < 0.005f);
        }
        Assert.Equal(0f, onFloor.GetRotation(), 3);
    }

    [Fact]
    public void TheMotorHingeRollsThePlayersWheelAtAboutAHundredPixelsASecond()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        Walker walker = new Walker(world, new Vector2(100f, 340f));
        Run(world, 1f);
        Assert.True(Math.Abs(walker.GetBottomBody().LinearVelocity.Y) < 0.005f);
        // The motor is set to 1.5 turns a second, then given a second to reach speed before the
        // distance is measured.
        walker.Hinge.SetMotorSpeed(MathHelper.TwoPi * 1.5f);
        Run(world, 1f);
        float start = walker.GetBottomBody().GetPosition().X;
        Run(world, 1f);
        // The wheel must cover 90–110 px in that second while the upper body stays level.
        Assert.InRange(Coords.ToDisplay(walker.GetBottomBody().GetPosition().X - start), 90f, 110f);
        Assert.Equal(0f, walker.GetTopBody().GetRotation(), 2);
        walker.Hinge.SetMotorSpeed(-MathHelper.TwoPi * 1.5f);
        Run(world, 1f);
        // Reversed, the wheel must move back at 0.9–1.1 units per second, which is 90–110 px per
        // second.
        Assert.InRange(walker.GetBottomBody().LinearVelocity.X, -1.1f, -0.9f);
    }

    [Fact]
    public void TheJumpImpulseLiftsThePlayerClearOfAFiftyPixelStep()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        Walker walker = new Walker(world, new Vector2(100f, 340f));
        Run(world, 1f);
        // The starting height is taken after a second of settling. The highest point is the
        // smallest y, because +Y points down.
        float ground = walker.GetBottomBody().GetPosition().Y;
        float highest = ground;
        Vector2 jump = new Vector2(0f, -0.4f);
        walker.GetTopBody().ApplyForce(ref jump);
        for (int i = 0; i < 60; i++)
        {
            world.Step(Dt);
            highest = Math.Min(highest, walker.GetBottomBody().GetPosition().Y);
        }
        Assert.InRange(Coords.ToDisplay(ground - highest), 55f, 65f);
    }

    [Theory]
    [InlineData(75f, false)]
    [InlineData(90f, true)]
    public void OnlyAFallOfMoreThanAboutEightyPixelsLandsFasterThanFour(float dropPx, bool deadly)
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        // Resting, the wheel's centre is at 388.5 px and the box's 33 px above it.
        Walker walker = new Walker(world, new Vector2(100f, 355.5f - dropPx));
        // NaN compares false with 4, so a walker that never lands is counted as not deadly.
        float impact = float.NaN;
        walker.GetBottomBody().AddCollisionHandler((mine, other, contact) =>
        {
            // The wheel's vertical speed is recorded at each new contact. For example, falling
            // 0.75 units under 9.8 gives about √(2·9.8·0.75) ≈ 3.8, while 0.9 units gives about
            // 4.2.
            impact = walker.GetBottomBody().LinearVelocity.Y;
            return true;
        });
        Run(world, 1.5f);
        Assert.Equal(deadly, impact > 4f);
    }

    [Fact]
    public void AContactDisabledInPreSolveLetsTheBodyPass()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Body upper = Floor(world);
        Body lower = Floor(world);
        // The second floor is placed 100 px lower, with its top at 500 px.
        lower.SetPosition(Coords.ToSimulation(new Vector2(250f, 510f)));
        Body crate = Crate(world, new Vector2(250f, 300f));
        world.GetContactManager().PreSolve += (CollisionInfo contact, ref ContactInfo old) =>
        {
            // Any contact involving the upper floor is disabled before it is solved, so the crate
            // drops through it to rest at 480 on the lower floor.
            if (contact.FixtureA.GetBody() == upper || contact.FixtureB.GetBody() == upper)
            {
                contact.SetEnabled(false);
            }
        };
        Run(world, 2f);
        Assert.InRange(Coords.ToDisplay(crate.GetPosition().Y), 477f, 480f);
    }

    [Fact]
    public void TheBeginContactCallbackFiresOncePerTouch()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        Body crate = Crate(world, new Vector2(250f, 300f));
        int begins = 0;
        int ends = 0;
        crate.AddCollisionHandler((mine, other, contact) =>
        {
            Assert.Same(crate, mine.GetBody());
            begins++;
            return true;
        });
        // EndContact is assigned rather than added to, so this counter is its only handler.
        world.GetContactManager().EndContact = contact => ends++;
        Run(world, 2f);
        // The first landing gives one begin. The hop separates the crate (one end), and landing
        // again gives the second begin.
        Assert.Equal(1, begins);
        Vector2 hop = new Vector2(0f, -0.5f);
        crate.ApplyForce(hop);
        Run(world, 2f);
        Assert.Equal(2, begins);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void ARestingContactCarriesItsImpulseIntoTheNextStep()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        Body crate = Crate(world, new Vector2(250f, 300f));
        CollisionInfo touch = null;
        crate.AddCollisionHandler((mine, other, contact) =>
        {
            touch = contact;
            return true;
        });
        Run(world, 2f);
        ContactInfo manifold;
        // The contact saved in the callback is read after two seconds at rest.
        touch.GetManifold(out manifold);
        Assert.Equal(2, manifold.pointCount);
        float total = manifold.points[0].normalImpulse + manifold.points[1].normalImpulse;
        // At rest, the normal impulse at the two points together cancels one step of gravity: mass
        // × 9.8 × Dt.
        Assert.Equal(crate.Mass * 9.8f * Dt, total, 3);
    }

    [Fact]
    public void FixturesWithoutCommonCategoryBitsDoNotCollide()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Floor(world);
        Body ghost = Crate(world, new Vector2(150f, 300f));
        // With no category bits, the crate meets nothing. Its centre passes the floor's bottom at
        // 420 px, while the other crate rests at 380.
        ghost.SetCollisionCategories((SortKey)0);
        Body solid = Crate(world, new Vector2(350f, 300f));
        solid.SetCollidesWith(SortKey.All);
        Run(world, 1.5f);
        Assert.True(Coords.ToDisplay(ghost.GetPosition().Y) > 420f);
        Assert.InRange(Coords.ToDisplay(solid.GetPosition().Y), 377f, 380f);
    }

    [Fact]
    public void JoinedBodiesCollideOnlyWhenTheJointAllowsIt()
    {
        foreach (bool collide in new[] { false, true })
        {
            Context world = new Context(Vector2.Zero);
            Body a = Box(world, new Vector2(1f, 1f), 0.2f, 0.2f);
            Body b = Box(world, new Vector2(1.1f, 1f), 0.2f, 0.2f);
            // The boxes are 0.1 apart with half-widths of 0.2, so they overlap from the start and
            // there is no gravity.
            RevoluteJoint joint = JointFactory.CreateJoint(world, a, b, new Vector2(0.5f, 0f));
            joint.SetCollideConnected(collide);
            Run(world, 0.5f);
            // Only when connected collision is allowed do the contacts push the boxes apart,
            // turning b about the hinge or moving it.
            Assert.Equal(collide, Math.Abs(b.GetRotation() - a.GetRotation()) > 0.01f || b.LinearVelocity.Length() > 0.01f);
        }
    }

    [Fact]
    public void ARemovedBodyTakesItsContactsAndJointsWithIt()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Body floor = Floor(world);
        Body crate = Crate(world, new Vector2(150f, 300f));
        Body pinned = Box(world, new Vector2(3f, 1f), 0.1f, 0.1f);
        Body anchor = BodyFactory.CreateBody(world);
        anchor.SetPosition(new Vector2(3f, 1f));
        // The anchor holds the pinned box at y 1 through a second of gravity.
        JointFactory.CreateJoint(world, anchor, pinned, Vector2.Zero);
        Run(world, 1f);
        Assert.Equal(1f, pinned.GetPosition().Y, 2);
        world.RemoveBody(floor);
        world.RemoveBody(anchor);
        // Removing the floor disables it.
        Assert.False(floor.Enabled);
        Run(world, 0.5f);
        // With the floor and anchor gone, both fall freely. In 0.5 s the pinned box drops about
        // ½·9.8·0.25 ≈ 1.2 units, taking it past 1.9, and the crate passes 4.2.
        Assert.True(crate.GetPosition().Y > 4.2f && pinned.GetPosition().Y > 1.9f);
    }

    [Fact]
    public void AContactCallbackMayRebuildTheWallsAsTheLevelDoesWhenAFloorSinks()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Polygon room = Room();
        Body walls = BodyFactory.CreateBody(world, room);
        Body resting = Crate(world, new Vector2(100f, 470f));
        Run(world, 1f);
        Floor(world);
        Body falling = Crate(world, new Vector2(250f, 300f));
        falling.AddCollisionHandler((mine, other, contact) =>
        {
            // The walls are replaced from inside the contact callback, as a level does when it
            // rebuilds its outline.
            world.RemoveBody(walls);
            walls = BodyFactory.CreateBody(world, room);
            return true;
        });
        Run(world, 2f);
        // Walls, resting crate, floor and falling crate make 4 bodies. So each rebuild leaves one
        // wall body, and the resting crate stays on the new walls.
        Assert.Equal(4, world.GetBodies().Count);
        Assert.InRange(Coords.ToDisplay(resting.GetPosition().Y), 477f, 480f);
        Assert.InRange(Coords.ToDisplay(falling.GetPosition().Y), 377f, 380f);
    }

    [Fact]
    public void AddingABodyTwiceKeepsItOnceAndAPausedWorldStandsStill()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Body crate = Crate(world, new Vector2(100f, 100f));
        // The crate was already added when it was built, so adding it again leaves a single body.
        world.AddBody(crate);
        Assert.Single(world.GetBodies());
        Run(world, 1f);
        // Falling from 1 unit for 60 steps adds about 9.8 × (1/60)² × 1830 ≈ 4.98, so the crate
        // ends near 5.98.
        Assert.InRange(crate.GetPosition().Y, 5.85f, 6.05f);
        // With the world paused, a second of steps leaves the position exactly as it was.
        world.IsRunning = false;
        Vector2 before = crate.GetPosition();
        Run(world, 1f);
        Assert.Equal(before, crate.GetPosition());
    }

    [Fact]
    public void APinnedBodySwingsAndStopsAtItsLimits()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Body bar = Box(world, new Vector2(2.5f, 1f), 0.5f, 0.05f);
        // The pin sits at the bar's left end (half-width 0.5), at the world point (2, 1), where
        // that end starts.
        FixedRevoluteJoint pin = new FixedRevoluteJoint(bar, new Vector2(-0.5f, 0f), new Vector2(2f, 1f));
        pin.SetLowerLimit(-0.5f);
        pin.SetUpperLimit(0.5f);
        pin.SetLimitEnabled(true);
        world.AddJoint(pin);
        float lowest = 0f;
        for (int i = 0; i < 180; i++)
        {
            world.Step(Dt);
            lowest = Math.Min(lowest, pin.GetJointAngle());
            // Each step checks that the bar's pinned end stays within 0.005 of the pin.
            Assert.Equal(0f, (bar.GetWorldPoint(new Vector2(-0.5f, 0f)) - new Vector2(2f, 1f)).Length(), 2);
        }
        // The lowest angle may overshoot the −0.5 limit by up to 1.5 slops, and must reach at
        // least −0.45.
        Assert.InRange(lowest, -0.5f - EngineFlags.AngularSlop * 1.5f, -0.45f);
        Assert.True(Math.Abs(bar.AngularVelocity) < 0.01f);
        // The joint angle is the negative of the bar's rotation.
        Assert.Equal(-pin.GetJointAngle(), bar.GetRotation(), 4);
        // Resting on the limit, the joint reports the torque of the bar's weight about the pin.
        Assert.Equal(bar.Mass * 9.8f * 0.5f * (float)Math.Cos(0.5), Math.Abs(pin.GetReactionTorque(1f / Dt)), 1);
    }

    [Fact]
    public void ASliderStopsAtItsLimitsAndStaysOnItsAxis()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Body block = Box(world, new Vector2(1f, 1f), 0.1f, 0.1f);
        Vector2 axis = Vector2.Normalize(new Vector2(1f, 1f));
        // The axis points down and to the right. With +Y down, gravity slides the block toward the
        // upper limit of +0.3.
        LimitedPrismaticJoint slider = new LimitedPrismaticJoint(block, new Vector2(1f, 1f), axis);
        slider.SetLowerLimit(-0.3f);
        slider.SetUpperLimit(0.3f);
        slider.SetLimitEnabled(true);
        world.AddJoint(slider);
        Run(world, 2f);
        Assert.InRange(slider.GetTranslation(), 0.29f, 0.31f);
        // A zero cross product means the block's offset from the start still lies along the axis.
        Assert.Equal(0f, MathUtils.Cross(axis, block.GetPosition() - new Vector2(1f, 1f)), 3);
        Assert.Equal(0f, block.GetRotation(), 3);
    }

    [Fact]
    public void AGearedPairTurnsByTheRatio()
    {
        Context world = new Context(Vector2.Zero);
        Body first = Box(world, new Vector2(1f, 1f), 0.2f, 0.2f);
        Body second = Box(world, new Vector2(3f, 1f), 0.2f, 0.2f);
        FixedRevoluteJoint pinA = new FixedRevoluteJoint(first, Vector2.Zero, new Vector2(1f, 1f));
        FixedRevoluteJoint pinB = new FixedRevoluteJoint(second, Vector2.Zero, new Vector2(3f, 1f));
        world.AddJoint(pinA);
        world.AddJoint(pinB);
        // With ratio 2 and the first box spun at 2 rad/s, the second turns half as far the other
        // way.
        world.AddJoint(new GearJoint(pinA, pinB, 2f));
        first.AngularVelocity = 2f;
        Run(world, 1f);
        Assert.True(Math.Abs(first.GetRotation()) > 0.5f);
        Assert.Equal(-first.GetRotation() / 2f, second.GetRotation(), 3);
        Assert.Equal(0f, pinA.GetJointAngle() + 2f * pinB.GetJointAngle(), 3);
    }

    /// <summary>
    /// The gear works the slider from either side: pin angle + 0.5 * translation stays 0.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AGearSlidesABoxAlongItsTwoBodySliderAgainstGravity(bool sliderFirst)
    {
        Context world = new Context(new Vector2(0f, 10f));
        Body rail = BodyFactory.CreateBody(world);
        rail.SetPosition(new Vector2(0f, 1.5f));
        Body box = Box(world, new Vector2(0f, 2f), 0.1f, 0.1f);
        // Anchored 0.5 below the rail, the slider runs along x through the box's start at (0, 2).
        // The box must stay at y 2 against gravity.
        PrismaticJoint slider = new PrismaticJoint(rail, box, new Vector2(0f, 0.5f), Vector2.Zero, new Vector2(1f, 0f));
        Body wheel = Box(world, new Vector2(3f, 1f), 0.2f, 0.2f);
        FixedRevoluteJoint pin = new FixedRevoluteJoint(wheel, Vector2.Zero, new Vector2(3f, 1f));
        pin.SetMotorTarget(2f);
        pin.SetMaxMotorTorque(1000f);
        pin.SetMotorEnabled(true);
        world.AddJoint(slider);
        world.AddJoint(pin);
        // The ratio is 2 with the slider first or 0.5 with the pin first, which gives the same
        // coupling either way.
        world.AddJoint(sliderFirst ? new GearJoint(slider, pin, 2f) : new GearJoint(pin, slider, 0.5f));
        for (int i = 0; i < 60; i++)
        {
            world.Step(Dt);
            Assert.InRange(box.GetPosition().Y, 1.99f, 2.01f);
        }
        // A translation of more than 1 means the gear has turned the pin by more than 0.5 rad.
        Assert.True(Math.Abs(slider.GetTranslation()) > 1f);
        Assert.Equal(0f, box.GetRotation(), 3);
        Assert.Equal(0f, pin.GetJointAngle() + 0.5f * slider.GetTranslation(), 3);
    }

    [Fact]
    public void ASavedWorldLoadsBackEqual()
    {
        Context world = new Context(new Vector2(0f, 7f));
        BodyFactory.CreateBody(world, new Polygon { new Vector2(0f, 5f), new Vector2(5f, 5f), new Vector2(5f, 0f), new Vector2(0f, 0f) });
        Walker walker = new Walker(world, new Vector2(100f, 300f));
        walker.Hinge.SetMotorSpeed(3f);
        Body bar = Box(world, new Vector2(2.5f, 1f), 0.5f, 0.05f);
        FixedRevoluteJoint pin = new FixedRevoluteJoint(bar, new Vector2(-0.5f, 0f), new Vector2(2f, 1f));
        LimitedPrismaticJoint slider = new LimitedPrismaticJoint(Box(world, new Vector2(4f, 1f), 0.1f, 0.1f), new Vector2(4f, 1f), Vector2.UnitY);
        world.AddJoint(pin);
        world.AddJoint(slider);
        world.AddJoint(new GearJoint(pin, slider, 1f));
        Run(world, 0.5f);
        string path = Path.GetTempFileName();
        try
        {
            // The world includes a chain, the walker's hinge with a motor, a pin, a slider and a
            // gear, all saved after half a second of motion.
            StateFile.Save(world, path);
            Context loaded = StateFile.Load(path);
            Assert.Equal(world.GetBodies().Count, loaded.GetBodies().Count);
            Assert.Equal(world.GetJoints().Count, loaded.GetJoints().Count);
            Assert.Equal(world.Gravity, loaded.Gravity);
            // Bodies are compared by index, so loading must keep their order.
            for (int i = 0; i < world.GetBodies().Count; i++)
            {
                Body saved = world.GetBodies()[i];
                Body read = loaded.GetBodies()[i];
                Assert.Equal(saved.GetPosition(), read.GetPosition());
                Assert.Equal(saved.LinearVelocity, read.LinearVelocity);
                Assert.Equal(saved.Mass, read.Mass);
            }
            byte[] first = File.ReadAllBytes(path);
            // Saving the loaded world again must give the same bytes.
            StateFile.Save(loaded, path);
            Assert.Equal(first, File.ReadAllBytes(path));
        }
        finally
        {
            // The temporary file is deleted even when an assertion fails.
            File.Delete(path);
        }
    }

    [Fact]
    public void LoadingIntoAWorldAddsToWhatItHolds()
    {
        Context world = new Context(new Vector2(0f, 9.8f));
        Crate(world, new Vector2(100f, 100f));
        MemoryStream stream = new MemoryStream();
        new LevelWriter().Write(world, stream);
        stream.Position = 0;
        Context target = new Context(Vector2.Zero);
        Floor(target);
        // Reading adds the stored crate to the floor already there, making 2 bodies. It also
        // replaces the target's zero gravity with the stored gravity.
        new LevelReader().Read(target, stream);
        Assert.Equal(2, target.GetBodies().Count);
        Assert.Equal(world.Gravity, target.Gravity);
        // The stream is already read to its end, so a second read throws.
        Assert.Throws<EndOfStreamException>(() => new LevelReader().Read(target, stream));
    }
}

/// <summary>
/// The physics debug view, drawn on the running game's graphics device.
/// </summary>
[Collection("Game")]
public sealed class DebugViewTests
{
    private readonly GameFixture fx;

    public DebugViewTests(GameFixture fixture)
    {
        fx = fixture;
    }

    private static bool Lit(Color[] pixels, int x, int y)
    {
        // Lines on pixel edges may land one pixel either way.
        for (int dy = -1; dy <= 1; dy++)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                // Pixels are stored row by row, 100 to a row. The 3 × 3 search needs the point to
                // be at least one pixel inside the image.
                if (pixels[(y + dy) * 100 + x + dx] != Color.Black)
                {
                    return true;
                }
            }
        }
        return false;
    }

    [Fact]
    public void TheDebugViewOutlinesEachFixtureInDisplayPixelsThroughTheCamera()
    {
        fx.Run(() =>
        {
            GraphicsDevice device = Display.GraphicsDevice;
            Context world = new Context(Vector2.Zero);
            PhysicsBox box = new PhysicsBox(world, new Vector2(40f, 20f), 1f, BodyType.Static);
            box.SetPosition(new Vector2(50f, 50f));
            DebugRenderer renderer = new DebugRenderer(world);
            renderer.Initialize(device);
            // The projection maps 0–100 onto the 100 × 100 target with y growing downward, so the
            // box is drawn in display pixels.
            Matrix projection = Matrix.CreateOrthographicOffCenter(0f, 100f, 100f, 0f, 0f, 1f);
            Color[] plain = new Color[100 * 100];
            Color[] moved = new Color[100 * 100];
            using (RenderTarget2D target = new RenderTarget2D(device, 100, 100))
            {
                foreach (Color[] pixels in new[] { plain, moved })
                {
                    // The second pass moves the view 20 px right.
                    Matrix view = pixels == plain ? Matrix.Identity : Matrix.CreateTranslation(20f, 0f, 0f);
                    device.SetRenderTarget(target);
                    device.Clear(Color.Black);
                    renderer.Render(ref projection, ref view);
                    device.SetRenderTarget(null);
                    target.GetData(pixels);
                }
            }
            // The 40 × 20 px box at (50, 50) spans 30–70 x and 40–60 y. Its edges are lit, while
            // its centre and the point 20 px left of it stay dark.
            Assert.True(Lit(plain, 50, 40) && Lit(plain, 50, 60) && Lit(plain, 30, 50) && Lit(plain, 70, 50));
            Assert.False(Lit(plain, 50, 50) || Lit(plain, 20, 50));
            // Moved 20 px, the left edge lands at 50 and the right edge at 90, and 30 goes dark.
            Assert.True(Lit(moved, 50, 50) && Lit(moved, 90, 50));
            Assert.False(Lit(moved, 30, 50));
        });
    }
}

/// <summary>
/// Two parts nothing in the game builds: the platform that keeps its place on the desktop while the
/// window moves, and the seesaw's pinned arm. Both need the running game (window, sprite sheet).
/// </summary>
[Collection("Game")]
public sealed class UnusedPartTests
{
    private readonly GameFixture fx;

    public UnusedPartTests(GameFixture fixture)
    {
        fx = fixture;
    }

    [Fact]
    public void APlatformCarrierKeepsItsDesktopPlaceAsTheWindowMoves()
    {
        fx.Run(() =>
        {
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));
            // The carrier is made at (200, 300) in a world of its own.
            PlatformCarrier carrier = new PlatformCarrier(new Context(new Vector2(0f, 9.8f)), new Vector2(200f, 300f), new Vector2(20f, 20f), 4);
            Point window = fx.Game.Window.Position;
            try
            {
                // Moving the window 30 px right moves the carrier 30 px left, to 170.
                fx.Game.Window.Position = window + new Point(30, 0);
                carrier.Update(frame, GameFixture.Idle());
                Assert.Equal(new Vector2(170f, 300f), carrier.GetPosition());
            }
            finally
            {
                // The window is put back even if the check fails, and the next update returns the
                // carrier to 200.
                fx.Game.Window.Position = window;
            }
            carrier.Update(frame, GameFixture.Idle());
            Assert.Equal(new Vector2(200f, 300f), carrier.GetPosition());
            Assert.True(carrier.GetBody().IsStatic);
        });
    }

    /// <summary>
    /// On a stand under its body the seesaw's arm swings down about its pin and stays pinned;
    /// both parts are drawn where their bodies are.
    /// </summary>
    [Fact]
    public void TheSeesawArmSwingsDownOnItsPinAndIsDrawn()
    {
        fx.Run(() =>
        {
            Context world = new Context(new Vector2(0f, 9.8f));
            PhysicsBox stand = new PhysicsBox(world, new Vector2(18f, 20f), 1f, BodyType.Static);
            // The stand spans y 103–123 px, right under the seesaw placed at (100, 100).
            stand.SetPosition(new Vector2(100f, 113f));
            Seesaw seesaw = new Seesaw(world, new Vector2(100f, 100f));
            Assert.Equal(3, world.GetBodies().Count);
            Assert.Single(world.GetJoints());
            // Body 0 is the stand; the seesaw's body and arm follow in the order they were added.
            Body body = world.GetBodies()[1], arm = world.GetBodies()[2];
            float swing = 0f;
            for (int i = 0; i < 60; i++)
            {
                world.Step(1f / 60f);
                // The arm's largest rotation relative to the body is kept, and it must pass 0.5
                // rad.
                swing = Math.Max(swing, arm.GetRotation() - body.GetRotation());
            }
            Assert.True(swing > 0.5f, "swing " + swing);
            Assert.True(arm.GetPosition().Y > body.GetPosition().Y);
            // Once pinned, the arm's centre stays within 0.25 units (25 px) of the body's centre.
            Assert.InRange(Vector2.Distance(arm.GetPosition(), body.GetPosition()), 0f, 0.25f);
            Color[] pixels = new Color[200 * 200];
            using (RenderTarget2D target = new RenderTarget2D(Display.GraphicsDevice, 200, 200))
            {
                Display.GraphicsDevice.SetRenderTarget(target);
                Display.GraphicsDevice.Clear(Color.Black);
                Display.SpriteBatch.Begin();
                seesaw.Draw(Display.SpriteBatch);
                Display.SpriteBatch.End();
                Display.GraphicsDevice.SetRenderTarget(null);
                target.GetData(pixels);
            }
            foreach (Body part in new[] { body, arm })
            {
                Vector2 at = Coords.ToDisplay(part.GetPosition());
                // The target is 200 pixels wide, and each part's own centre must not be black.
                Assert.NotEqual(Color.Black, pixels[(int)at.Y * 200 + (int)at.X]);
            }
        });
    }
}
