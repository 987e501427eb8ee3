using System;
using System.IO;

/// <summary>
/// Maps save-file names into the user's save folder. The environment variable named by
/// FolderVariable replaces the folder, so tests and CI can keep their files in a temporary one.
/// </summary>
public static class Storage
{
    public const string FolderVariable = "PLATFORMER_SAVE_DIR";

    /// <summary>
    /// The save folder, created when missing.
    /// </summary>
    public static string GetFolder()
    {
        string folder = Environment.GetEnvironmentVariable(FolderVariable);
        if (string.IsNullOrEmpty(folder))
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Platformer");
        }
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string GetPath(string fileName)
    {
        return Path.Combine(GetFolder(), fileName);
    }

    public static bool Exists(string fileName)
    {
        return File.Exists(GetPath(fileName));
    }
}
