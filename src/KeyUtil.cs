/*
 * Holds keyboard mappings for the whole process in three static dictionaries: bindings for
 * single-key commands, and primaryKeys and secondaryKeys for movement actions. useAlternate
 * chooses which movement map GetActiveKey reads. The static constructor fills the defaults once.
 * Export and Import copy the two movement maps to and from the caller's dictionaries, and
 * ShuffleSecondaryKeys scrambles the alternate map by permuting four actions over their primary
 * keys.
 */
using System.Collections.Generic;

public static class KeyUtil
{
    /// <summary>
    /// When true, GetActiveKey reads secondaryKeys instead of primaryKeys.
    /// </summary>
    public static bool useAlternate = false;
    // Mappings from virtual key to physical key.
    public static Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> bindings = new Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys>();
    public static Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> primaryKeys = new Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys>();
    /// <summary>
    /// Export and import expect this map to hold every action that primaryKeys holds.
    /// </summary>
    public static Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> secondaryKeys = new Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys>();
    static KeyUtil() { LoadDefaults(); }
    /// <summary>
    /// Empties both movement maps but leaves bindings alone; afterwards GetActiveKey returns
    /// Keys.None for every action until new keys are set.
    /// </summary>
    public static void ResetCustomBindings() { primaryKeys.Clear(); secondaryKeys.Clear(); }
    /// <summary>
    /// Returns a new list of the bindings values only, in dictionary enumeration order; movement
    /// keys are not included.
    /// </summary>
    public static List<Microsoft.Xna.Framework.Input.Keys> GetBoundKeys()
    {
        List<Microsoft.Xna.Framework.Input.Keys> l = new List<Microsoft.Xna.Framework.Input.Keys>();
        foreach (Microsoft.Xna.Framework.Input.Keys k in bindings.Values)
        {
            l.Add(k);
        }
        return l;
    }
    /// <summary>
    /// Clears the caller's dictionaries, then fills them using primaryKeys' actions. secondaryKeys
    /// is indexed directly, so an action missing from it throws KeyNotFoundException and leaves the
    /// targets partly filled.
    /// </summary>
    public static void ExportBindings(Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> primary, Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> secondary)
    {
        primary.Clear();
        secondary.Clear();
        foreach (InputMode a in primaryKeys.Keys)
        {
            primary.Add(a, primaryKeys[a]);
            secondary.Add(a, secondaryKeys[a]);
        }
    }
    /// <summary>
    /// Mirror of ExportBindings. An action in primary with no entry in secondary throws partway
    /// through, after both maps have already been cleared.
    /// </summary>
    public static void ImportBindings(Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> primary, Dictionary<InputMode, Microsoft.Xna.Framework.Input.Keys> secondary)
    {
        primaryKeys.Clear();
        secondaryKeys.Clear();
        foreach (InputMode a in primary.Keys)
        {
            primaryKeys.Add(a, primary[a]);
            secondaryKeys.Add(a, secondary[a]);
        }
    }
    /// <summary>
    /// bindings.Add throws ArgumentException when an action is already present, so this only works
    /// on an empty bindings map. The movement keys go through setters that replace existing entries
    /// instead.
    /// </summary>
    public static void LoadDefaults()
    {
        bindings.Add(InputMode.UI_ToggleMenu, Microsoft.Xna.Framework.Input.Keys.F2);
        bindings.Add(InputMode.Arms_Retract, Microsoft.Xna.Framework.Input.Keys.F7);
        bindings.Add(InputMode.Character_SwitchCharacter, Microsoft.Xna.Framework.Input.Keys.Escape);
        bindings.Add(InputMode.Spawn_Death, Microsoft.Xna.Framework.Input.Keys.F12);
        bindings.Add(InputMode.UI_UseItem, Microsoft.Xna.Framework.Input.Keys.End);
        bindings.Add(InputMode.UI_DropItem, Microsoft.Xna.Framework.Input.Keys.Back);
        // A new save slot plays with the arrow keys: Left and Right move, Up jumps, Down uses.
        // The alternate set starts equal to the primary one.
        SetPrimaryBinding(InputMode.Left, Microsoft.Xna.Framework.Input.Keys.Left);
        SetPrimaryBinding(InputMode.Right, Microsoft.Xna.Framework.Input.Keys.Right);
        SetPrimaryBinding(InputMode.Jump, Microsoft.Xna.Framework.Input.Keys.Up);
        SetPrimaryBinding(InputMode.Use, Microsoft.Xna.Framework.Input.Keys.Down);
        // Mirrors primaryKeys as it stands at this point, so any primary key added earlier is
        // copied as well.
        foreach (InputMode action in primaryKeys.Keys)
        {
            SetSecondaryBinding(action, primaryKeys[action]);
        }
    }
    /// <summary>
    /// Indexer assignment adds or replaces, so any action can be rebound.
    /// </summary>
    public static void SetBinding(InputMode mode, Microsoft.Xna.Framework.Input.Keys key)
    {
        bindings[mode] = key;
    }
    public static void SetPrimaryBinding(InputMode mode, Microsoft.Xna.Framework.Input.Keys key)
    {
        if (primaryKeys.ContainsKey(mode))
        {
            primaryKeys[mode] = key;
            return;
        }
        primaryKeys.Add(mode, key);
    }
    public static void SetSecondaryBinding(InputMode mode, Microsoft.Xna.Framework.Input.Keys key)
    {
        if (secondaryKeys.ContainsKey(mode))
        {
            secondaryKeys[mode] = key;
            return;
        }
        secondaryKeys.Add(mode, key);
    }
    /// <summary>
    /// Unlike the getters below, this indexes directly and throws KeyNotFoundException for an
    /// action missing from bindings.
    /// </summary>
    public static Microsoft.Xna.Framework.Input.Keys GetBinding(InputMode mode)
    {
        return bindings[mode];
    }
    /// <summary>
    /// On a miss, TryGetValue sets key to its default, Keys.None, so an unmapped action reads as no
    /// key instead of throwing.
    /// </summary>
    public static Microsoft.Xna.Framework.Input.Keys GetActiveKey(InputMode mode)
    {
        Microsoft.Xna.Framework.Input.Keys key = Microsoft.Xna.Framework.Input.Keys.None;
        if (useAlternate)
        {
            secondaryKeys.TryGetValue(mode, out key);
        }
        else
        {
            primaryKeys.TryGetValue(mode, out key);
        }
        return key;
    }
    /// <summary>
    /// Same miss behaviour as GetActiveKey, but ignores useAlternate.
    /// </summary>
    public static Microsoft.Xna.Framework.Input.Keys GetPrimaryKey(InputMode mode)
    {
        Microsoft.Xna.Framework.Input.Keys key = Microsoft.Xna.Framework.Input.Keys.None;
        primaryKeys.TryGetValue(mode, out key);
        return key;
    }
    public static Microsoft.Xna.Framework.Input.Keys GetSecondaryKey(InputMode mode)
    {
        Microsoft.Xna.Framework.Input.Keys key = Microsoft.Xna.Framework.Input.Keys.None;
        secondaryKeys.TryGetValue(mode, out key);
        return key;
    }
    /// <summary>
    /// Shuffles four actions: n runs 3, 2, 1, and each step swaps position n with a position drawn
    /// by Debug.Random.Next(n + 1). The shuffled list then receives the primary keys of
    /// Character_Jump, Character_Left, Character_Right and Arms_Use, in that order. For example,
    /// the order Arms_Use, Character_Jump, Character_Left, Character_Right gives Arms_Use the jump
    /// key. primaryKeys must hold all four actions, or the indexer throws.
    /// </summary>
    public static void ShuffleSecondaryKeys()
    {
        List<InputMode> actions = new List<InputMode>();
        actions.Add(InputMode.Character_Jump);
        actions.Add(InputMode.Character_Left);
        actions.Add(InputMode.Character_Right);
        actions.Add(InputMode.Arms_Use);
        int n = actions.Count;
        while (n > 1)
        {
            n--;
            int k = Debug.Random.Next(n + 1);
            InputMode value = actions[k];
            actions[k] = actions[n];
            actions[n] = value;
        }
        secondaryKeys[actions[0]] = primaryKeys[InputMode.Character_Jump];
        secondaryKeys[actions[1]] = primaryKeys[InputMode.Character_Left];
        secondaryKeys[actions[2]] = primaryKeys[InputMode.Character_Right];
        secondaryKeys[actions[3]] = primaryKeys[InputMode.Arms_Use];
    }
    /// <summary>
    /// Builds a fresh list of 58 keys on each call: digits 0 to 9, letters A to Z, the four arrows,
    /// eight editing and navigation keys, then numpad 0 to 9. Callers can change the list freely.
    /// </summary>
    public static List<Microsoft.Xna.Framework.Input.Keys> GetDigitKeys()
    {
        List<Microsoft.Xna.Framework.Input.Keys> keys = new List<Microsoft.Xna.Framework.Input.Keys>();
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D0);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D1);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D2);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D3);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D4);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D5);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D6);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D7);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D8);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D9);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.A);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.B);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.C);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.D);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.E);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.F);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.G);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.H);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.I);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.J);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.K);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.L);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.M);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.N);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.O);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.P);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Q);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.R);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.S);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.T);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.U);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.V);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.W);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.X);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Y);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Z);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Up);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Down);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Left);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Right);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Tab);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Space);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Delete);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Insert);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.PageDown);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.PageUp);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.Home);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.End);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad0);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad1);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad2);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad3);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad4);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad5);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad6);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad7);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad8);
        keys.Add(Microsoft.Xna.Framework.Input.Keys.NumPad9);
        return keys;
    }
}
