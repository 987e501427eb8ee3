/// <summary>
/// The screens the ScreenManager can change to.
/// </summary>
public enum ScreenFactory
{
    MainMenu,
    Options,
    Credits,
    Game
}
