/// <summary>
/// Where a set of FeatureFlags comes from.
/// </summary>
public enum ConfigSource
{
    Default
}
