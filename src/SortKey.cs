using System;

/// <summary>
/// Collision category bits of a fixture. Two fixtures collide when each one's category is in the
/// other's mask; a fixture with category and mask 0 collides with nothing.
/// </summary>
[Flags]
public enum SortKey
{
    All = -1
}
