/// <summary>
/// Names of animation groups. Actor and SpinnerEnemy play some groups under other names than
/// SpriteAnimations registers them with; those pairs share one value.
/// </summary>
public enum AnimationKey
{
    Idle,
    Appear,
    Hit,
    Turn,
    WalkRight,
    WalkLeft,
    Fly,
    Opened,
    FallDown,
    FlyUp,
    Die,
    Start,
    Walk = WalkLeft,
    Jump = WalkRight,
    Brake = Fly,
    Stand = Appear,
    Use = Turn,
    Normal1 = Idle,
    Alarm1 = Appear,
    Spin1 = WalkRight
}
