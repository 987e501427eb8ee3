/*
 * Each item is stored in the deepest node whose quadrant wholly contains its bounds, and item.Node
 * is set to that node so RemoveItem can reach its list directly. A leaf splits once it already
 * holds Capacity items and MaxDepth is above zero; items straddling quadrants stay in the parent.
 * QueryRect and CastRay walk nodes with an explicit stack, pruning by bounds and letting the
 * visitor end the walk; Rebalance rebuilds the tree from every stored item.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public sealed class QuadTreeNode<T0>
{
	public int Capacity;

	public int MaxDepth;

	public List<TreeItem<T0>> Items;

	public BoundsBox Bounds;

	public QuadTreeNode<T0>[] Children;

	public QuadTreeNode(BoundsBox bounds, int capacity, int maxDepth)
	{
		Bounds = bounds;
		Items = new List<TreeItem<T0>>();
		Capacity = capacity;
		MaxDepth = maxDepth;
	}

	public bool HasChildren()
	{
		return Children != null;
	}

	/// <summary>
	/// Returns 1 to 4 for Children[0] to Children[3], or 0 when no quadrant holds the whole item;
	/// quadrants are tried in order, so the lowest matching one wins.
	/// </summary>
	private int GetQuadrant(BoundsBox bounds, BoundsBox itemBounds)
	{
		BoundsBox c = bounds.FirstQuadrant();
		if (c.Contains(ref itemBounds))
		{
			return 1;
		}
		BoundsBox c2 = bounds.SecondQuadrant();
		if (c2.Contains(ref itemBounds))
		{
			return 2;
		}
		BoundsBox c3 = bounds.ThirdQuadrant();
		if (c3.Contains(ref itemBounds))
		{
			return 3;
		}
		BoundsBox c4 = bounds.FourthQuadrant();
		if (c4.Contains(ref itemBounds))
		{
			return 4;
		}
		return 0;
	}

	public void Insert(TreeItem<T0> item)
	{
		if (!HasChildren())
		{
			if (Items.Count >= Capacity && MaxDepth > 0)
			{
				// The new item joins the list first so it is redistributed along with the existing
				// ones.
				Items.Add(item);
				Children = new QuadTreeNode<T0>[4];
				// Children get MaxDepth - 1, so splitting stops after MaxDepth levels.
				Children[0] = new QuadTreeNode<T0>(Bounds.FirstQuadrant(), Capacity, MaxDepth - 1);
				Children[1] = new QuadTreeNode<T0>(Bounds.SecondQuadrant(), Capacity, MaxDepth - 1);
				Children[2] = new QuadTreeNode<T0>(Bounds.ThirdQuadrant(), Capacity, MaxDepth - 1);
				Children[3] = new QuadTreeNode<T0>(Bounds.FourthQuadrant(), Capacity, MaxDepth - 1);
				List<TreeItem<T0>> list = new List<TreeItem<T0>>();
				foreach (TreeItem<T0> existing in Items)
				{
					switch (GetQuadrant(Bounds, existing.Bounds))
					{
					case 1:
						Children[0].Insert(existing);
						break;
					case 3:
						Children[2].Insert(existing);
						break;
					case 4:
						Children[3].Insert(existing);
						break;
					case 2:
						Children[1].Insert(existing);
						break;
					default:
						existing.Node = this;
						list.Add(existing);
						break;
					}
				}
				// Only items that fit no quadrant stay here.
				Items = list;
			}
			else
			{
				item.Node = this;
				Items.Add(item);
			}
		}
		else
		{
			switch (GetQuadrant(Bounds, item.Bounds))
			{
			case 1:
				Children[0].Insert(item);
				break;
			case 3:
				Children[2].Insert(item);
				break;
			case 4:
				Children[3].Insert(item);
				break;
			case 2:
				Children[1].Insert(item);
				break;
			default:
				item.Node = this;
				Items.Add(item);
				break;
			}
		}
	}

	public static bool RectIntersectsSegment(BoundsBox bounds, Vector2 start, Vector2 end)
	{
		BoundsBox box = default(BoundsBox);
		// First a cheap test of the segment's own bounding box.
		Vector2.Min(ref start, ref end, out box.Min);
		Vector2.Max(ref start, ref end, out box.Max);
		if (!BoundsBox.Intersects(bounds, box))
		{
			return false;
		}
		Vector2 vector = end - start;
		Vector2 normal = new Vector2(0f - vector.Y, vector.X);
		// A zero-length segment counts as a hit once the boxes overlap.
		if (normal.Length() == 0f)
		{
			return true;
		}
		normal.Normalize();
		float offset = Vector2.Dot(start, normal);
		Vector2[] corners = bounds.GetCorners();
		float firstSide = Vector2.Dot(corners[0], normal) - offset;
		// The segment's line crosses the box when corners lie on different sides; a corner exactly
		// on the line (sign 0) also counts.
		for (int i = 1; i < 4; i++)
		{
			float side = Vector2.Dot(corners[i], normal) - offset;
			if (Math.Sign(side) != Math.Sign(firstSide))
			{
				return true;
			}
		}
		return false;
	}

	public void QueryRect(Func<TreeItem<T0>, bool> visit, ref BoundsBox area)
	{
		Stack<QuadTreeNode<T0>> stack = new Stack<QuadTreeNode<T0>>();
		stack.Push(this);
		while (stack.Count > 0)
		{
			QuadTreeNode<T0> node = stack.Pop();
			if (!BoundsBox.Intersects(ref area, ref node.Bounds))
			{
				continue;
			}
			foreach (TreeItem<T0> item in node.Items)
			{
				// A visitor returning false ends the whole query.
				if (BoundsBox.Intersects(ref area, ref item.Bounds) && !visit(item))
				{
					return;
				}
			}
			if (!node.HasChildren())
			{
				continue;
			}
			// Children are pushed after this node's items, so parent items are visited first.
			foreach (QuadTreeNode<T0> child in node.Children)
			{
				stack.Push(child);
			}
		}
	}

	public void CastRay(Func<RayCast, TreeItem<T0>, float> visit, ref RayCast ray)
	{
		Stack<QuadTreeNode<T0>> stack = new Stack<QuadTreeNode<T0>>();
		stack.Push(this);
		float fraction = ray.MaxFraction;
		Vector2 start = ray.Start;
		Vector2 end = start + (ray.End - ray.Start) * fraction;
		while (stack.Count > 0)
		{
			QuadTreeNode<T0> node = stack.Pop();
			if (!RectIntersectsSegment(node.Bounds, start, end))
			{
				continue;
			}
			foreach (TreeItem<T0> item in node.Items)
			{
				if (!RectIntersectsSegment(item.Bounds, start, end))
				{
					continue;
				}
				RayCast subRay;
				subRay.Start = ray.Start;
				subRay.End = ray.End;
				subRay.MaxFraction = fraction;
				float result = visit(subRay, item);
				// A result of 0 stops the cast; a negative one leaves the fraction unchanged; a
				// positive one becomes the new limit. Example: MaxFraction 1 and a result of 0.4
				// move end to start + 0.4 * (End - Start), so later nodes beyond it are pruned.
				if (result == 0f)
				{
					return;
				}
				if (!(result <= 0f))
				{
					fraction = result;
					end = start + (ray.End - ray.Start) * fraction;
				}
			}
			if (!node.HasChildren())
			{
				continue;
			}
			foreach (QuadTreeNode<T0> child in node.Children)
			{
				stack.Push(child);
			}
		}
	}

	public void CollectItems(ref List<TreeItem<T0>> items)
	{
		items.AddRange(Items);
		if (HasChildren())
		{
			foreach (QuadTreeNode<T0> child in Children)
			{
				child.CollectItems(ref items);
			}
		}
	}

	public void RemoveItem(TreeItem<T0> item)
	{
		// Removes through the owning node, not this one; empty children remain.
		item.Node.Items.Remove(item);
	}

	public void Rebalance()
	{
		List<TreeItem<T0>> items = new List<TreeItem<T0>>();
		CollectItems(ref items);
		// Items must be collected before ClearNode drops the children.
		ClearNode();
		items.ForEach(Insert);
	}

	public void ClearNode()
	{
		Items.Clear();
		Children = null;
	}
}
