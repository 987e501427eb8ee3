/*
 * Keeps a wall body around the level's screen bounds and lets a player who hits it on the right
 * half of the screen widen the level. Update arms the schuift flag once more than 100 ms of active
 * time has passed. OnCollision, registered on the walls, acts only while the flag is armed: it
 * brakes the player, calls ExpandBounds and disarms the flag, which restarts the wait.
 */
using System;
using Microsoft.Xna.Framework;

public sealed class LevelController
{
    private Context world;
    private Body walls;
    private Level level;
    private TimeSpan secondsOnScreen;
    private TimeSpan stay;
    private bool schuift;
    /// <summary>
    /// Starts false, so Update and OnCollision both return early until SetEnabled(true) is called.
    /// </summary>
    private bool isActive;
    private Actor player;

    public LevelController(Context w, Level area)
    {
        world = w;
        level = area;
        BuildWalls();
        secondsOnScreen = TimeSpan.Zero;
        stay = TimeSpan.FromMilliseconds(100d);
    }

    public bool GetEnabled()
    {
        return isActive;
    }

    public void SetEnabled(bool status)
    {
        isActive = status;
    }

    public void SetBounceListener(Actor actor)
    {
        player = actor;
    }

    public void BuildWalls()
    {
        Rectangle rectangleBound = level.GetScreenBounds();
        Polygon vertices = new Polygon(4);

        // Corners go around the rectangle in order. X and Y are used as they are, while Width and
        // Height go through ToSimulation.
        vertices.Add(new Vector2(rectangleBound.X, Coords.ToSimulation(rectangleBound.Height)));
        vertices.Add(new Vector2(Coords.ToSimulation(rectangleBound.Width), Coords.ToSimulation(rectangleBound.Height)));
        vertices.Add(new Vector2(Coords.ToSimulation(rectangleBound.Width), rectangleBound.Y));
        vertices.Add(new Vector2(rectangleBound.X, rectangleBound.Y));

        // The body is made from the bounds as they are at this moment; only another BuildWalls
        // call, as in ResetBody, makes a new one.
        walls = BodyFactory.CreateBody(world, vertices);
        walls.SetCollisionCategories(SortKey.All);
        walls.SetCollidesWith(SortKey.All);

        // Tagging the body with Faction.Walls is what lets OnCollision tell the wall fixture from
        // the player's.
        walls.SetUserData(Faction.Walls);
        walls.AddCollisionHandler(new Callback(OnCollision));
    }

    public void ResetBody(Vector2 position)
    {
        // The old body is removed before a new one is made from the current bounds, so the world
        // holds one wall body at a time.
        world.RemoveBody(walls);
        BuildWalls();
    }

    public void Update(GameTime gameTime)
    {
        if (!isActive)
        {
            return;
        }

        if (!schuift)
        {
            secondsOnScreen += gameTime.ElapsedGameTime;

            // The test is strictly greater. With 20 ms frames the total reaches 100 ms after five
            // frames, which is not enough, and the sixth frame (120 ms) arms schuift and resets
            // the count.
            if (secondsOnScreen > stay)
            {
                schuift = true;
                secondsOnScreen = TimeSpan.Zero;
            }
        }
    }

    public bool OnCollision(Collider fixtureA, Collider fixtureB, CollisionInfo contact)
    {
        if (!isActive) return true;

        if (fixtureA.GetBody().GetUserData() == null || fixtureB.GetBody().GetUserData() == null)
            return true;

        Faction ObjectA = (Faction)fixtureA.GetBody().GetUserData();
        Faction ObjectB = (Faction)fixtureB.GetBody().GetUserData();

        bool isPlayer = (ObjectA == Faction.Player || ObjectA == Faction.PlayerWheel || ObjectB == Faction.Player || ObjectB == Faction.PlayerWheel);
        bool isWall = (ObjectA == Faction.Walls || ObjectB == Faction.Walls);

        if (isPlayer && isWall)
        {
            Vector2 hitPos;
            // The position taken is the non-wall body's: when B is the wall A is the player, and
            // otherwise B is.
            if (ObjectB == Faction.Walls)
            {
                hitPos = Coords.ToDisplay(fixtureA.GetBody().GetPosition());
            }
            else
            {
                hitPos = Coords.ToDisplay(fixtureB.GetBody().GetPosition());
            }

            // Only hits right of the screen's middle count. player must have been set through
            // SetBounceListener before such a hit.
            if (hitPos.X > Display.Viewport.Width / 2 && schuift)
            {
                player.SetBraking(true);
                level.ExpandBounds(new Vector2(4, 0));
                schuift = false;
            }
        }

        return true;
    }
}
