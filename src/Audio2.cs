using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

/// <summary>
/// Plays the game's sound cues, keyed by FrameFlag, and the crash sound, at the volume set in
/// Features. The sounds are WAV files copied into the content folder.
/// </summary>
public static class Audio2
{
    private static Dictionary<FrameFlag, SoundEffect> cues = new Dictionary<FrameFlag, SoundEffect>();
    private static SoundEffect crash;

    public static void Load(string contentRoot)
    {
        cues[FrameFlag.Talk] = LoadSound(contentRoot, "Talk");
        cues[FrameFlag.GAME_BUTTON] = LoadSound(contentRoot, "Button");
        cues[FrameFlag.GAME_ENEMY_DETECT] = LoadSound(contentRoot, "EnemyDetect");
        crash = LoadSound(contentRoot, "Crash");
    }

    private static SoundEffect LoadSound(string contentRoot, string name)
    {
        using Stream stream = TitleContainer.OpenStream(Path.Combine(contentRoot, "Sounds", name + ".wav"));
        return SoundEffect.FromStream(stream);
    }

    /// <summary>
    /// A new, stopped instance of the cue's sound, for a caller that loops, plays and stops it.
    /// </summary>
    public static SoundEffectInstance CreateInstance(FrameFlag cue)
    {
        return cues[cue].CreateInstance();
    }

    /// <summary>
    /// Plays the cue's sound once without keeping hold of it; every caller passes false for looped.
    /// </summary>
    public static void Play(FrameFlag cue, bool looped)
    {
        cues[cue].Play();
    }

    /// <summary>
    /// The crash sound.
    /// </summary>
    public static void Play()
    {
        crash.Play();
    }

    /// <summary>
    /// Sets the volume of every sound from Features.SoundVolume. Nothing in the game plays music,
    /// so MusicVolume has nothing to apply to.
    /// </summary>
    public static void ApplyVolume()
    {
        SoundEffect.MasterVolume = Features.SoundVolume;
    }
}
