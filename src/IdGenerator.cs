/// <summary>
/// Hands out sequential integer ids from one static counter, starting at 0.
/// </summary>
public static class IdGenerator
{
    private static int nextId;
    public static int GenerateId() { return nextId++; }
}
