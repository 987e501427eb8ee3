/// <summary>
/// Where an EnemyBrain tells its body to go. Actor and SpinnerEnemy spell the values differently;
/// each pair shares one value.
/// </summary>
public enum Direction
{
    None,
    Down,
    Left,
    Right,
    Use,
    NONE = None,
    STAYING = Down,
    MovementLeft = Left,
    MovementRight = Right
}
