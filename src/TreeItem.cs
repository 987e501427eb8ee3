/// <summary>
/// A value held by a QuadTreeNode, with its box and the node whose list holds it.
/// </summary>
public class TreeItem<T>
{
    public T Value;
    public BoundsBox Bounds;
    public QuadTreeNode<T> Node;

    public TreeItem(T value, BoundsBox bounds)
    {
        Value = value;
        Bounds = bounds;
    }
}
