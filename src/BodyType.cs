/// <summary>
/// How a body moves: a static body never moves under the simulation and has infinite mass; a
/// dynamic body falls, collides and is pushed by contacts and joints.
/// </summary>
public enum BodyType
{
    Static,
    Dynamic
}
