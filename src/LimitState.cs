/// <summary>
/// Where a limited joint stands against its limits this step.
/// </summary>
public enum LimitState
{
    Inactive,
    AtLower,
    AtUpper,
    Equal
}
