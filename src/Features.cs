using System.IO;

/// <summary>
/// The player's settings (sound and music volume, dialogue font size), saved to a file in the save
/// folder and loaded at start, plus global gameplay flags that levels and enemies read.
/// </summary>
public static class Features
{
    public const string FileName = "settings.dat";

    public static float SoundVolume = 0.8f;
    public static float MusicVolume = 0.8f;
    /// <summary>
    /// 0 for the normal dialogue font, 1 for the large one.
    /// </summary>
    public static int FontSize = 0;
    public static bool FontSizeSelectable = true;
    public static bool ShowTutorial = true;
    public static bool ShowControls = true;
    public static bool BlocksJump = false;
    /// <summary>
    /// While positive, a player close to an alarmed spinner calms it.
    /// </summary>
    public static float agi = 0f;
    /// <summary>
    /// agl together with agj == 0 holds every spinner still.
    /// </summary>
    public static int agj = 0;
    public static bool agl = false;

    public static void Save()
    {
        using BinaryWriter writer = new BinaryWriter(File.Create(Storage.GetPath(FileName)));
        writer.Write(SoundVolume);
        writer.Write(MusicVolume);
        writer.Write(FontSize);
    }

    /// <summary>
    /// Reads the saved settings back; with no file the current values stay.
    /// </summary>
    public static void Load()
    {
        if (!Storage.Exists(FileName))
        {
            return;
        }
        using BinaryReader reader = new BinaryReader(File.OpenRead(Storage.GetPath(FileName)));
        SoundVolume = reader.ReadSingle();
        MusicVolume = reader.ReadSingle();
        FontSize = reader.ReadInt32();
    }
}
