using System.Runtime.CompilerServices;

// The tests reach the game's internal classes (ControlProfile, OptionsScreen...).
[assembly: InternalsVisibleTo("Platformer.Tests")]
