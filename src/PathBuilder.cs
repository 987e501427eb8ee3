using System;

/// <summary>
/// Builds the patrols the levels give their spinners: from fromX to toX and back at speed, with
/// an optional rest in seconds at each end.
/// </summary>
public static class PathBuilder
{
    public static EnemyBrain Create(int fromX, int toX, int speed, int restSeconds)
    {
        return new EnemyBrain(fromX, toX, speed, TimeSpan.FromSeconds(restSeconds));
    }

    public static EnemyBrain Create(int fromX, int toX, int speed)
    {
        return Create(fromX, toX, speed, 0);
    }
}
