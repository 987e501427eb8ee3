/// <summary>
/// Event flag carried by an animation key frame; the same values name the sound cues that
/// Audio2.Play plays.
/// </summary>
public enum FrameFlag
{
    Default,
    Pause,
    Resume,
    Sound,
    Start,
    Step,
    Trigger,
    Talk,
    GAME_BUTTON,
    GAME_ENEMY_DETECT
}
