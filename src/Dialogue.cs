using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Being a struct, changes to the public flags apply only to the copy they are made on.
/// </summary>
public struct Dialogue
{
    private int id;
    private string message;
    public bool IsEnabled;
    public bool IsFlagged;
    private int width;
    public bool HasKind;
    public InputMode Kind;

    public Dialogue(int i, string m)
    {
        message = m;
        id = i;
        IsEnabled = true;
        IsFlagged = false;
        // -1 marks that no width was passed; GetLevel returns it unchanged.
        width = -1;
        HasKind = false;
        Kind = new InputMode();
    }

    public Dialogue(int i, string m, InputMode s)
    {
        message = m;
        id = i;
        IsEnabled = true;
        IsFlagged = false;
        width = -1;
        // Only this constructor sets HasKind; the others leave Kind as a default InputMode.
        HasKind = true;
        Kind = s;
    }

    public Dialogue(int i, string m, bool rotategrad)
    {
        message = m;
        id = i;
        IsEnabled = true;
        IsFlagged = rotategrad;
        width = -1;
        HasKind = false;
        Kind = new InputMode();
    }

    public Dialogue(int i, string m, bool rotategrad, int breedte)
    {
        message = m;
        id = i;
        IsEnabled = true;
        IsFlagged = rotategrad;
        width = breedte;
        HasKind = false;
        Kind = new InputMode();
    }

    public Dialogue(int i, string m, int breedte)
    {
        message = m;
        id = i;
        IsEnabled = true;
        IsFlagged = false;
        width = breedte;
        HasKind = false;
        Kind = new InputMode();
    }

    public int GetLevel()
    {
        return width;
    }

    public int GetId()
    {
        return id;
    }

    public String GetText()
    {
        return message;
    }
}
