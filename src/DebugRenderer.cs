/*
 * Rebuilds a list of line vertices for every fixture and joint of a world each time Render is
 * called, converts them from simulation units to display pixels, and draws them with a
 * vertex-colored BasicEffect in one call per effect pass. Initialize must run before Render,
 * because Render uses the device and the effect that Initialize creates. AddShape and AddOutline
 * break shapes into segments, and every segment goes through AddLine, so each one adds exactly two
 * vertices.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Debug view of a world: draws the outline of every fixture (and a line for each joint) in
/// display pixels, with the camera's projection and view matrices.
/// </summary>
public sealed class DebugRenderer
{
    /// <summary>
    /// Circles are drawn as a 16-sided polygon, one segment for every 22.5 degrees.
    /// </summary>
    private const int CircleSegments = 16;
    private static readonly Color StaticColor = new Color(0.5f, 0.9f, 0.5f);
    private static readonly Color DynamicColor = new Color(0.9f, 0.7f, 0.7f);
    private static readonly Color JointColor = new Color(0.5f, 0.8f, 0.8f);

    private readonly Context world;
    /// <summary>
    /// Consecutive pairs of vertices form one line each, as LineList expects, so the count stays
    /// even and half of it is the number of lines.
    /// </summary>
    private readonly List<VertexPositionColor> lines = new List<VertexPositionColor>();
    private GraphicsDevice device;
    private BasicEffect effect;

    public DebugRenderer(Context world)
    {
        this.world = world;
    }

    public void Initialize(GraphicsDevice device)
    {
        this.device = device;
        effect = new BasicEffect(device);
        effect.VertexColorEnabled = true;
    }

    public void Render(ref Matrix projection, ref Matrix view)
    {
        // The list is rebuilt from scratch on every call, so nothing carries over from the
        // previous frame.
        lines.Clear();
        foreach (Body body in world.GetBodies())
        {
            Color color = body.IsStatic ? StaticColor : DynamicColor;
            foreach (Collider fixture in body.FixtureList)
            {
                AddShape(fixture.GetShape(), ref body.state, color);
            }
        }
        foreach (Joint joint in world.GetJoints())
        {
            // Each joint is drawn as two lines: from body A's center of mass to its first anchor,
            // then from that anchor to the second.
            AddLine(joint.GetBodyA().WorldCenter, joint.WorldAnchorA, JointColor);
            AddLine(joint.WorldAnchorA, joint.WorldAnchorB, JointColor);
        }
        // When there are no lines, the draw call is skipped entirely.
        if (lines.Count == 0)
        {
            return;
        }
        effect.Projection = projection;
        effect.View = view;
        effect.World = Matrix.Identity;
        foreach (EffectPass pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            device.DrawUserPrimitives(PrimitiveType.LineList, lines.ToArray(), 0, lines.Count / 2);
        }
    }

    private void AddShape(Shape shape, ref BodyState transform, Color color)
    {
        switch (shape.ShapeType)
        {
            case ShapeType.Circle:
                {
                    CircleShape circle = (CircleShape)shape;
                    // Only the center is transformed. The rim points are offset from the world
                    // center without rotation, so the ring looks the same at any angle and only
                    // the radius line turns.
                    Vector2 center = MathUtils.Multiply(ref transform, circle.Position);
                    Vector2 previous = center + new Vector2(circle.Radius, 0f);
                    for (int i = 1; i <= CircleSegments; i++)
                    {
                        float angle = MathHelper.TwoPi * i / CircleSegments;
                        Vector2 next = center + circle.Radius * new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                        AddLine(previous, next, color);
                        previous = next;
                    }
                    // A radius shows how the circle has turned.
                    AddLine(center, MathUtils.Multiply(ref transform, circle.Position + new Vector2(circle.Radius, 0f)), color);
                    break;
                }
            case ShapeType.Edge:
                {
                    EdgeShape edge = (EdgeShape)shape;
                    AddLine(MathUtils.Multiply(ref transform, edge.Vertex1), MathUtils.Multiply(ref transform, edge.Vertex2), color);
                    break;
                }
            case ShapeType.Polygon:
                AddOutline(((Polygon2)shape).Vertices, true, ref transform, color);
                break;
            case ShapeType.Chain:
                {
                    ChainShape chain = (ChainShape)shape;
                    AddOutline(chain.Vertices, chain.Loop, ref transform, color);
                    break;
                }
        }
    }

    private void AddOutline(Polygon vertices, bool closed, ref BodyState transform, Color color)
    {
        // A chain that is not a loop stops one segment short, so its last vertex is not joined
        // back to the first; four vertices give four lines when closed and three when open.
        int count = closed ? vertices.Count : vertices.Count - 1;
        for (int i = 0; i < count; i++)
        {
            AddLine(MathUtils.Multiply(ref transform, vertices[i]), MathUtils.Multiply(ref transform, vertices[(i + 1) % vertices.Count]), color);
        }
    }

    private void AddLine(Vector2 start, Vector2 end, Color color)
    {
        // Conversion to pixels happens here, so the projection and view matrices passed to Render
        // must work in display pixels.
        lines.Add(new VertexPositionColor(new Vector3(Coords.ToDisplay(start), 0f), color));
        lines.Add(new VertexPositionColor(new Vector3(Coords.ToDisplay(end), 0f), color));
    }
}
