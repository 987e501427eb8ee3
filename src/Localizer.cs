/// <summary>
/// Source of every text the game shows. The table behind the numeric ids is not part of the
/// source, so each id stands in for its text as "#" followed by the id.
/// </summary>
public static class Localizer
{
    /// <summary>
    /// Returns the stand-in for the text with this id; the same id always gives the same string.
    /// </summary>
    public static string GetString(int id)
    {
        return "#" + id;
    }

    public static string Get(int id) { return GetString(id); }

    public static string LookupString(int id) { return GetString(id); }

    public static string air(int id) { return GetString(id); }
}
