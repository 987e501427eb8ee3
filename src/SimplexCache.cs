/// <summary>
/// Warm-start cache of the distance routine that time-of-impact queries use. This engine steps
/// without continuous collision, so a contact's cache holds nothing.
/// </summary>
public struct SimplexCache
{
}
