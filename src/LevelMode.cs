/// <summary>
/// Mode of a level and of its player. Level and Actor name some modes differently; those pairs
/// share one value. A flagged dialogue line (Dialogue, which PuzzleLevel and FinalLevel call Step)
/// is Leaving: play goes on and the level closes once the player has walked into the door.
/// </summary>
public enum LevelMode
{
    Menu,
    Play,
    Intro,
    Opening,
    Playing,
    Leaving,
    Frozen,
    Celebrating,
    Celebrated,
    Dead,
    Closing,
    Complete,
    Paused,
    Cutscene,
    Controlled,
    Finished,
    Crashed = Dead,
    Mission_Completed = Complete,
    Dialogue = Leaving,
    Step = Leaving
}
