using Microsoft.Xna.Framework;

public static partial class PolygonCutter
{
    /// <summary>
    /// Collects what the two ray casts of a cut hit: the fixtures and entry points on the way
    /// forward, and the exit points on the way back.
    /// </summary>
    private sealed partial class CutContext
    {
        /// <summary>
        /// Ray-cast callback of the forward cast. Returns 1 so the cast goes on to every fixture.
        /// </summary>
        public float AddEntry(Collider fixture, Vector2 point, Vector2 normal, float fraction)
        {
            Shapes.Add(fixture);
            PointsA.Add(point);
            return 1f;
        }

        /// <summary>
        /// Ray-cast callback of the backward cast. The exit point goes to the index its fixture has
        /// in Shapes, whatever order the cast reports fixtures in.
        /// </summary>
        public float AddExit(Collider fixture, Vector2 point, Vector2 normal, float fraction)
        {
            int index = Shapes.IndexOf(fixture);
            if (index < 0)
            {
                return 1f;
            }

            while (PointsB.Count <= index)
            {
                PointsB.Add(point);
            }

            PointsB[index] = point;
            return 1f;
        }
    }
}
