using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A vertical stack of menu items laid out from an origin in the order they are added. Each frame
/// it updates them and reports which one was clicked, by its place in that order.
/// </summary>
public sealed class MenuPanel
{
    private Point origin;
    private List<MenuItem> items = new List<MenuItem>();
    private int nextY;
    private int choice = -1;
    private bool locked;

    public MenuPanel(MenuScreen style, Point origin)
    {
        this.origin = origin;
        nextY = origin.Y;
    }

    /// <summary>
    /// Puts the item at the origin's X, just below the item added before it.
    /// </summary>
    public void AddItem(MenuItem item)
    {
        item.SetPosition(new Point(origin.X, nextY));
        nextY += item.Height();
        items.Add(item);
    }

    /// <summary>
    /// Centres every item on x and moves the stack so its middle is at y.
    /// </summary>
    public void CenterItems(int x, int y)
    {
        int shift = y - (origin.Y + nextY) / 2;
        foreach (MenuItem item in items)
        {
            item.SetPosition(new Point(item.Bounds().X, item.Bounds().Y + shift));
            item.SetCenteredX(x);
        }
        origin.Y += shift;
        nextY += shift;
    }

    /// <summary>
    /// A locked panel ignores input, so nothing can be chosen.
    /// </summary>
    public void SetLocked(bool value)
    {
        locked = value;
    }

    public void Update(GameTime gameTime, InputState input)
    {
        choice = -1;
        if (locked)
        {
            return;
        }
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Update(gameTime, input);
            if (choice == -1 && items[i].IsClicked)
            {
                choice = i;
            }
        }
    }

    /// <summary>
    /// The index, in AddItem order, of the item clicked this frame, or -1.
    /// </summary>
    public int GetChoice()
    {
        return choice;
    }

    public void Draw(SpriteBatch spriteBatch, float alpha)
    {
        foreach (MenuItem item in items)
        {
            item.Draw(spriteBatch, alpha);
        }
    }
}
