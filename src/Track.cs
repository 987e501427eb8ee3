using System.Collections.Generic;

/// <summary>
/// A note track (a melody or a rest) that LevelBuilder fills note by note.
/// </summary>
public sealed class Track
{
    private TrackKind kind;
    private List<Note> notes = new List<Note>();

    public Track(TrackKind kind)
    {
        this.kind = kind;
    }

    public void AddNote(Note note)
    {
        this.notes.Add(note);
    }
}
