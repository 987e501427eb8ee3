/// <summary>
/// The entry point: reads the debug switches from the command line and runs the game.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        ReadArguments(args);
        using PlatformerGame game = new PlatformerGame();
        game.Run();
    }

    /// <summary>
    /// --physics draws the physics outlines, --debug turns on debug mode.
    /// </summary>
    public static void ReadArguments(string[] args)
    {
        foreach (string argument in args)
        {
            if (argument == "--physics")
            {
                Debug.ShowPhysics = true;
            }
            else if (argument == "--debug")
            {
                Debug.Enabled = true;
            }
        }
    }
}
