/*
 * Builds a FeatureFlags object through a fixed run of resets and state checks, and separately
 * fills slots 10 to 14 of a fifteen-slot track array. The two methods share no state beyond the
 * instance, and each Build call replaces the flags kept from the previous one.
 */
using System;

/// <summary>
/// Sets up the flags of a level and its note tracks.
/// </summary>
public sealed class LevelBuilder
{
    /// <summary>
    /// Used only in Build, for a one-in-ten draw.
    /// </summary>
    private Random m_Rand = new Random();
    /// <summary>
    /// Only slots 10 to 14 are filled, by BuildTracks; slots 0 to 9 stay null.
    /// </summary>
    private Track[] m_Tracks = new Track[15];
    private FeatureFlags m_Flags;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelBuilder"/> class.
    /// </summary>
    public LevelBuilder()
    {
        
    }

    /// <summary>
    /// Creates and sets up new <see cref="FeatureFlags"/>.
    /// </summary>
    /// <returns>Returns the flags.</returns>
    public FeatureFlags Build()
    {
        m_Flags = new FeatureFlags(ConfigSource.Default);
        m_Flags.Reset();
        // All three checks return true, so each of these resets receives true; the calls run in
        // the order B, C, A.
        m_Flags.Reset(AllowCheckB());
        m_Flags.Reset(AllowCheckC());
        m_Flags.Reset(AllowCheckA());
        m_Flags.Reset();

        if (m_Flags.IsActive)
            m_Flags.IsEnabled = true;
        else
            m_Flags.IsVisible = true;

        m_Flags.Reset();
        m_Flags.Refresh();

        // Next(0, 10) returns 0 to 9, so a flags object that is not loaded still has a 1 in 10
        // chance of being deselected instead of closed.
        if (m_Flags.IsLoaded || m_Rand.Next(0, 10) == 0)
            m_Flags.IsSelected = false;
        else
            m_Flags.Close();

        return m_Flags;
    }

    public bool AllowCheckA()
    {
        return true;
    }

    public bool AllowCheckB()
    {
        return true;
    }

    public bool AllowCheckC()
    {
        return true;
    }

    /// <summary>
    /// Fills the note tracks 10 to 14.
    /// </summary>
    public void BuildTracks()
    {
        // Tracks 10, 11 and 14 hold the same seven notes: Low, Mid, High, Mid, Low, Mid, Mid.
        // Track 13 holds only the first four, and track 12 holds a single rest.
        Track track = new Track(TrackKind.Melody);
        m_Tracks[10] = track;
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.High);
        track.AddNote(Note.Mid);
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.Mid);

        track = new Track(TrackKind.Melody);
        m_Tracks[11] = track;
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.High);
        track.AddNote(Note.Mid);
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.Mid);

        track = new Track(TrackKind.Rest);
        m_Tracks[12] = track;
        track.AddNote(Note.Rest);

        track = new Track(TrackKind.Melody);
        m_Tracks[13] = track;
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.High);
        track.AddNote(Note.Mid);

        track = new Track(TrackKind.Melody);
        m_Tracks[14] = track;
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.High);
        track.AddNote(Note.Mid);
        track.AddNote(Note.Low);
        track.AddNote(Note.Mid);
        track.AddNote(Note.Mid);
    }
}
