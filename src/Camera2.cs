using Microsoft.Xna.Framework;

/// <summary>
/// The level camera: a point of the level, in display pixels, kept in the middle of the drawable
/// area. GetTransform is the SpriteBatch view matrix, GetProjection the matching orthographic
/// projection for the debug view.
/// </summary>
public sealed class Camera2
{
    private Vector2 center;
    private int width;
    private int height;
    private Matrix transform;

    public Camera2()
    {
        Refresh();
    }

    public void SetCenter(Vector2 position)
    {
        center = position;
        Update();
    }

    /// <summary>
    /// Takes the drawable size again, after the back buffer was resized.
    /// </summary>
    public void Refresh()
    {
        width = Display.Viewport.Width;
        height = Display.Viewport.Height;
        Update();
    }

    public void Update(GameTime gameTime)
    {
        Update();
    }

    private void Update()
    {
        transform = Matrix.CreateTranslation(width / 2f - center.X, height / 2f - center.Y, 0f);
    }

    public Matrix GetTransform()
    {
        return transform;
    }

    public Matrix GetProjection()
    {
        return Matrix.CreateOrthographicOffCenter(0f, width, height, 0f, 0f, 1f);
    }
}
