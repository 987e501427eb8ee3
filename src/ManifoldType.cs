/// <summary>
/// How a contact manifold is stored: around two circle centres, or against a face of shape A or
/// of shape B.
/// </summary>
public enum ManifoldType
{
    Circles,
    FaceA,
    FaceB
}
