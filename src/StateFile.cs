/// <summary>
/// Saves a <see cref="Context"/> to a file and loads it back.
/// </summary>
public static class StateFile
{
    #region Static Methods

    /// <summary>
    /// Writes the <see cref="Context"/> to the specified file.
    /// </summary>
    /// <param name="context">The <see cref="Context"/> to write.</param>
    /// <param name="filePath">The path to the file with the written output.</param>
    public static void Save(Context context, string filePath)
    {
        // FileMode.Create truncates an existing file, so if Write throws, the file is left partly
        // written.
        using (var file = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
            new LevelWriter().Write(context, file);
    }

    /// <summary>
    /// Reads the specified file into the given <see cref="Context"/>.
    /// </summary>
    /// <param name="context">The <see cref="Context"/> to read the data into.</param>
    /// <param name="filePath">The path to the file to read.</param>
    public static void LoadInto(Context context, string filePath)
    {
        // FileMode.Open throws FileNotFoundException when the file is missing; the using disposes
        // the stream even if Read throws.
        using (var file = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
            new LevelReader().Read(context, file);
    }

    /// <summary>
    /// Reads a <see cref="Context"/> from the specified file.
    /// </summary>
    /// <param name="filePath">The path to the file to read.</param>
    /// <returns>Returns the read <see cref="Context"/>.</returns>
    public static Context Load(string filePath)
    {
        // Returning inside the using still disposes the stream once Read has finished.
        using (var file = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
            return new LevelReader().Read(file);
    }

    #endregion
}
