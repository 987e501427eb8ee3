/// <summary>
/// Kind of a note track.
/// </summary>
public enum TrackKind
{
    Melody,
    Rest
}
