using Microsoft.Xna.Framework;

/// <summary>
/// A 2x2 matrix stored by columns. Built from an angle it is the rotation by that angle.
/// </summary>
public struct Scalar
{
    public Vector2 Col1;
    public Vector2 Col2;

    public Scalar(float angle)
    {
        float c = (float)System.Math.Cos(angle);
        float s = (float)System.Math.Sin(angle);
        Col1 = new Vector2(c, s);
        Col2 = new Vector2(-s, c);
    }

    public Scalar(Vector2 c1, Vector2 c2)
    {
        Col1 = c1;
        Col2 = c2;
    }

    public void Set(float angle)
    {
        this = new Scalar(angle);
    }

    /// <summary>
    /// Solves A * x = b without forming the inverse. A singular matrix gives zero.
    /// </summary>
    public Vector2 Solve(Vector2 b)
    {
        float a11 = Col1.X, a12 = Col2.X, a21 = Col1.Y, a22 = Col2.Y;
        float det = a11 * a22 - a12 * a21;
        if (det != 0f)
        {
            det = 1f / det;
        }

        return new Vector2(det * (a22 * b.X - a12 * b.Y), det * (a11 * b.Y - a21 * b.X));
    }

    public static void Add(ref Scalar a, ref Scalar b, out Scalar c)
    {
        c = new Scalar(a.Col1 + b.Col1, a.Col2 + b.Col2);
    }
}
