using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// The keyboard and mouse of one frame, compared with the frame before. Actions are read through
/// KeyUtil's bindings. Clear consumes input, so nothing later in the frame reacts to it again.
/// </summary>
public sealed class InputState
{
    private KeyboardState keys;
    private KeyboardState previousKeys;
    private MouseState mouse;
    private MouseState previousMouse;
    private bool clearedAll;
    private HashSet<Keys> clearedKeys = new HashSet<Keys>();

    public InputState(KeyboardState keys, KeyboardState previousKeys, MouseState mouse, MouseState previousMouse)
    {
        this.keys = keys;
        this.previousKeys = previousKeys;
        this.mouse = mouse;
        this.previousMouse = previousMouse;
    }

    private bool IsLive(Keys key)
    {
        return key != Keys.None && !clearedAll && !clearedKeys.Contains(key);
    }

    /// <summary>
    /// The key bound to the action is held.
    /// </summary>
    public bool IsDown(InputMode mode)
    {
        Keys key = KeyUtil.GetActiveKey(mode);
        return IsLive(key) && keys.IsKeyDown(key);
    }

    /// <summary>
    /// The key bound to the action went down this frame.
    /// </summary>
    public bool JustPressed(InputMode mode)
    {
        return IsKeyPressed(KeyUtil.GetActiveKey(mode));
    }

    /// <summary>
    /// The key went down this frame.
    /// </summary>
    public bool IsKeyPressed(Keys key)
    {
        return IsLive(key) && keys.IsKeyDown(key) && previousKeys.IsKeyUp(key);
    }

    public bool IsAnyKeyPressed()
    {
        foreach (Keys key in keys.GetPressedKeys())
        {
            if (IsKeyPressed(key))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The keys held this frame.
    /// </summary>
    public List<Keys> PressedKeys()
    {
        List<Keys> pressed = new List<Keys>();
        foreach (Keys key in keys.GetPressedKeys())
        {
            if (IsLive(key))
            {
                pressed.Add(key);
            }
        }
        return pressed;
    }

    /// <summary>
    /// The left button went down this frame.
    /// </summary>
    public bool IsMouseClicked()
    {
        return !clearedAll && mouse.LeftButton == ButtonState.Pressed && previousMouse.LeftButton == ButtonState.Released;
    }

    /// <summary>
    /// The pointer in window pixels.
    /// </summary>
    public Point MousePosition()
    {
        return new Point(mouse.X, mouse.Y);
    }

    /// <summary>
    /// Consumes the key of one action, or with InputMode.All every key and the mouse click.
    /// </summary>
    public void Clear(InputMode mode)
    {
        if (mode == InputMode.All)
        {
            clearedAll = true;
            return;
        }
        clearedKeys.Add(KeyUtil.GetActiveKey(mode));
    }
}
