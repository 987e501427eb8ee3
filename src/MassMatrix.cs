using Microsoft.Xna.Framework;

/// <summary>
/// A 3x3 matrix stored by columns, used as the effective mass of a joint with three constraints.
/// </summary>
public struct MassMatrix
{
    public Vector3 Col1;
    public Vector3 Col2;
    public Vector3 Col3;

    /// <summary>
    /// Solves A * x = b by Cramer's rule. A singular matrix gives zero.
    /// </summary>
    public Vector3 Solve(Vector3 b)
    {
        float det = Vector3.Dot(Col1, Vector3.Cross(Col2, Col3));
        if (det != 0f)
        {
            det = 1f / det;
        }

        return new Vector3(det * Vector3.Dot(b, Vector3.Cross(Col2, Col3)), det * Vector3.Dot(Col1, Vector3.Cross(b, Col3)), det * Vector3.Dot(Col1, Vector3.Cross(Col2, b)));
    }

    /// <summary>
    /// Solves with the upper-left 2x2 block only.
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
}
