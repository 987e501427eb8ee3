/*
 * Stores one dialogue entry by value: box width, message text, an enabled switch, a flag, an
 * animation number and an optional InputMode kind. Each constructor sets every field and starts
 * IsEnabled as true, filling in defaults for whatever it is not given.
 */
using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Being a struct, default(Dialogue) or new Dialogue() skips these constructors, giving IsEnabled
/// false, animation 0 rather than -1 and a null message.
/// </summary>
public struct Dialogue
{
    private int boxWidth;
    private string message;
    public bool IsEnabled;
    public bool IsFlagged;
    private int animation;
    /// <summary>
    /// True only after the constructor that takes an InputMode; in the others Kind is just new
    /// InputMode(), so check this before reading Kind.
    /// </summary>
    public bool HasKind;
    public InputMode Kind;

    public Dialogue(int width, string text)
    {
        message = text;
        boxWidth = width;
        IsEnabled = true;
        IsFlagged = false;
        // -1 marks that no animation was passed; GetAnimation returns it unchanged.
        animation = -1;
        HasKind = false;
        Kind = new InputMode();
    }

    public Dialogue(int width, string text, InputMode kind)
    {
        message = text;
        boxWidth = width;
        IsEnabled = true;
        IsFlagged = false;
        animation = -1;
        HasKind = true;
        Kind = kind;
    }

    public Dialogue(int width, string text, bool flagged)
    {
        message = text;
        boxWidth = width;
        IsEnabled = true;
        IsFlagged = flagged;
        animation = -1;
        HasKind = false;
        Kind = new InputMode();
    }

    public Dialogue(int width, string text, bool flagged, int animation)
    {
        message = text;
        boxWidth = width;
        IsEnabled = true;
        IsFlagged = flagged;
        this.animation = animation;
        HasKind = false;
        Kind = new InputMode();
    }

    public Dialogue(int width, string text, int animation)
    {
        message = text;
        boxWidth = width;
        IsEnabled = true;
        IsFlagged = false;
        this.animation = animation;
        HasKind = false;
        Kind = new InputMode();
    }

    public int GetAnimation()
    {
        return animation;
    }

    public int GetWidth()
    {
        return boxWidth;
    }

    public String GetText()
    {
        return message;
    }
}
