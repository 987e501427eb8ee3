/// <summary>
/// Virtual actions bound to keys. The four game actions carry three spellings each (the save file,
/// Actor and KeyUtil's shuffle use different ones); they share one value, so every spelling reads
/// the same binding.
/// </summary>
public enum InputMode
{
    Up,
    Down,
    Left,
    Right,
    UI_ToggleMenu,
    Arms_Retract,
    Character_SwitchCharacter,
    Spawn_Death,
    UI_UseItem,
    UI_DropItem,
    All,
    Jump = Up,
    Character_Jump = Up,
    Use = Down,
    Arms_Use = Down,
    Character_Left = Left,
    Character_Right = Right
}
