using System;

/// <summary>
/// State bits of a contact: Enabled (the solver may use it this step), Touching (the narrow phase
/// found points), Filter (the filter must be checked again before the next update).
/// </summary>
[Flags]
public enum ContactFlags
{
    Enabled = 1,
    Touching = 2,
    Filter = 4
}
