using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

internal sealed class ControlProfile
{
	private List<ActionKind> kinds;

	private List<string> labels;

	private List<int> variants;

	private int slot;

	private DateTime savedAt;

	private int stage;

	private int index;

	private bool enabled;

	private Dictionary<InputMode, Keys> primaryKeys;

	private Dictionary<InputMode, Keys> secondaryKeys;

	public ControlProfile(int slot)
	{
		kinds = new List<ActionKind>();
		labels = new List<string>();
		variants = new List<int>();
		this.slot = slot;
		enabled = false;
		secondaryKeys = new Dictionary<InputMode, Keys>();
		primaryKeys = new Dictionary<InputMode, Keys>();
		if (Storage.Exists(Localizer.LookupString(159082275) + this.slot + Localizer.LookupString(159082286)))
		{
			using BinaryReader reader = new BinaryReader(File.OpenRead(Storage.GetPath(Localizer.LookupString(159082275) + this.slot + Localizer.LookupString(159082286))));
			// Fields are read in the exact order Save writes them: ticks, stage, index, entry
			// count, one (kind, label, variant) triple per entry, four primary keys, four
			// secondary keys, then the flag. Reordering either side corrupts every later field.
			savedAt = new DateTime(reader.ReadInt64());
			stage = reader.ReadInt32();
			index = reader.ReadInt32();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				kinds.Add((ActionKind)reader.ReadInt32());
				labels.Add(reader.ReadString());
				variants.Add(reader.ReadInt32());
			}
			primaryKeys.Add(InputMode.Up, (Keys)reader.ReadInt32());
			primaryKeys.Add(InputMode.Down, (Keys)reader.ReadInt32());
			primaryKeys.Add(InputMode.Left, (Keys)reader.ReadInt32());
			primaryKeys.Add(InputMode.Right, (Keys)reader.ReadInt32());
			secondaryKeys.Add(InputMode.Up, (Keys)reader.ReadInt32());
			secondaryKeys.Add(InputMode.Down, (Keys)reader.ReadInt32());
			secondaryKeys.Add(InputMode.Left, (Keys)reader.ReadInt32());
			secondaryKeys.Add(InputMode.Right, (Keys)reader.ReadInt32());
			// The flag is the last field and is optional. A file that ends after the key bindings
			// loads with the flag left false.
			if (reader.PeekChar() != -1)
			{
				enabled = reader.ReadBoolean();
			}
		}
		else
		{
			if (Debug.Enabled)
			{
				FillRandomDefaults();
				return;
			}
			FillShuffledDefaults();
		}
	}

	public string GetSavedAtText()
	{
		return savedAt.ToString();
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public int GetStage()
	{
		return stage;
	}

	public void SetStage(int value)
	{
		stage = value;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	/// <summary>
	/// index must be in 0..Count-1. The three lists are parallel and always grow together.
	/// </summary>
	public ActionKind GetCurrentKind()
	{
		return kinds[index];
	}

	public int GetCurrentVariant()
	{
		return variants[index];
	}

	public string GetCurrentLabel()
	{
		return labels[index];
	}

	public void Save()
	{
		using BinaryWriter writer = new BinaryWriter(File.OpenWrite(Storage.GetPath(Localizer.LookupString(159082275) + slot + Localizer.LookupString(159082286))));
		DateTime now = DateTime.Now;
		savedAt = now;
		writer.Write(now.Ticks);
		writer.Write(stage);
		writer.Write(index);
		writer.Write(kinds.Count);
		for (int i = 0; i < kinds.Count; i++)
		{
			writer.Write((int)kinds[i]);
			writer.Write(labels[i]);
			writer.Write(variants[i]);
		}
		// This runs before the bindings are written, so whatever it puts into the two maps is what
		// gets saved.
		KeyUtil.ExportBindings(primaryKeys, secondaryKeys);
		WriteKeyBinding(writer, primaryKeys, InputMode.Up);
		WriteKeyBinding(writer, primaryKeys, InputMode.Down);
		WriteKeyBinding(writer, primaryKeys, InputMode.Left);
		WriteKeyBinding(writer, primaryKeys, InputMode.Right);
		WriteKeyBinding(writer, secondaryKeys, InputMode.Up);
		WriteKeyBinding(writer, secondaryKeys, InputMode.Down);
		WriteKeyBinding(writer, secondaryKeys, InputMode.Left);
		WriteKeyBinding(writer, secondaryKeys, InputMode.Right);
		writer.Write(enabled);
	}

	public void ResetKeyMaps()
	{
		KeyUtil.ImportBindings(primaryKeys, secondaryKeys);
	}

	public void WriteKeyBinding(BinaryWriter writer, Dictionary<InputMode, Keys> bindings, InputMode mode)
	{
		// A missing binding is written as 0, so the file always holds eight key ints. On load, 0
		// casts back to Keys.None.
		Keys keys = Keys.None;
		if (bindings.TryGetValue(mode, out keys))
		{
			writer.Write((int)bindings[mode]);
		}
		else
		{
			writer.Write(0);
		}
	}

	public void FillRandomDefaults()
	{
		AddEntry(ActionKind.First, Localizer.LookupString(159082265));
		AddEntry(ActionKind.Second, Localizer.LookupString(159082352));
		AddEntry(ActionKind.Third, Localizer.LookupString(159082337));
		AddGeneratedEntry(ActionKind.Seventh);
		AddGeneratedEntry(ActionKind.Fifth);
		AddGeneratedEntry(ActionKind.Sixth);
		// Walks the underlying enum values from Eighth up to but excluding TwentyFifth, skipping
		// Sixteenth, and adds all three variants of each.
		for (ActionKind kind = ActionKind.Eighth; kind < ActionKind.TwentyFifth; kind++)
		{
			if (kind == ActionKind.Sixteenth)
			{
				continue;
			}
			for (int variant = 0; variant < 3; variant++)
			{
				AddVariantEntry(kind, variant);
			}
		}
		stage = 0;
		index = 0;
		// Saving at once means the next load reads these entries instead of generating new random
		// ones.
		Save();
	}

	public void FillShuffledDefaults()
	{
		List<ActionKind> list = new List<ActionKind>();
		AddEntry(ActionKind.First, Localizer.LookupString(159082265));
		AddEntry(ActionKind.Second, Localizer.LookupString(159082352));
		AddEntry(ActionKind.Third, Localizer.LookupString(159082337));
		AddGeneratedEntry(ActionKind.Seventh);
		AddGeneratedEntry(ActionKind.Fifth);
		AddGeneratedEntry(ActionKind.Sixth);
		list.Add(ActionKind.Eighth);
		list.Add(ActionKind.Ninth);
		list.Add(ActionKind.Tenth);
		list.Add(ActionKind.Eleventh);
		// Kinds are shuffled only within their group, so group order is fixed. TwentyFifth is
		// always last and Sixteenth never appears.
		Shuffle(list);
		for (int i = 0; i < list.Count; i++)
		{
			AddGeneratedEntry(list[i]);
		}
		list.Clear();
		list.Add(ActionKind.Twelfth);
		list.Add(ActionKind.Thirteenth);
		list.Add(ActionKind.Fifteenth);
		Shuffle(list);
		for (int i = 0; i < list.Count; i++)
		{
			AddGeneratedEntry(list[i]);
		}
		list.Clear();
		list.Add(ActionKind.Fourteenth);
		list.Add(ActionKind.Eighteenth);
		list.Add(ActionKind.Nineteenth);
		list.Add(ActionKind.Twentieth);
		list.Add(ActionKind.TwentyFirst);
		list.Add(ActionKind.TwentySecond);
		list.Add(ActionKind.TwentyThird);
		list.Add(ActionKind.TwentyFourth);
		list.Add(ActionKind.Seventeenth);
		Shuffle(list);
		for (int i = 0; i < list.Count; i++)
		{
			AddGeneratedEntry(list[i]);
		}
		list.Clear();
		AddEntry(ActionKind.TwentyFifth, Localizer.LookupString(159082323));
		stage = 0;
		index = 0;
		Save();
	}

	public bool IsLastIndex()
	{
		// Also true for an empty list, since 0 >= -1.
		return index >= kinds.Count - 1;
	}

	public void AddEntry(ActionKind kind, string label)
	{
		kinds.Add(kind);
		labels.Add(label);
		// Next's upper bound is exclusive, so the variant is 0, 1 or 2.
		variants.Add(Debug.Random.Next(0, 3));
	}

	public void AddGeneratedEntry(ActionKind kind)
	{
		AddEntry(kind, NameGenerator.GenerateName());
	}

	public void AddVariantEntry(ActionKind kind, int variant)
	{
		kinds.Add(kind);
		labels.Add(NameGenerator.GenerateName());
		variants.Add(variant);
	}

	private void Shuffle<T>(IList<T> list)
	{
		int i = list.Count;
		while (i > 1)
		{
			i--;
			// Next(i + 1) can return i, so an element may stay in place. Lists of 0 or 1 items are
			// left unchanged.
			int index = Debug.Random.Next(i + 1);
			T value = list[index];
			list[index] = list[i];
			list[i] = value;
		}
	}
}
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
	/// Returns 0 when the item straddles quadrant borders. Such items stay in this node. Quadrants
	/// are tried 1 to 4, and the first that fully contains the item wins.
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
			// A node splits only when it already holds Capacity items and depth remains. At
			// MaxDepth 0 it keeps growing without limit.
			if (Items.Count >= Capacity && MaxDepth > 0)
			{
				Items.Add(item);
				Children = new QuadTreeNode<T0>[4];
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
						// Node must point at the holding node so RemoveItem can reach the right
						// list.
						existing.Node = this;
						list.Add(existing);
						break;
					}
				}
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
		Vector2.Min(ref start, ref end, out box.Min);
		Vector2.Max(ref start, ref end, out box.Max);
		if (!BoundsBox.Intersects(bounds, box))
		{
			return false;
		}
		Vector2 vector = end - start;
		Vector2 origin = start;
		Vector2 normal = new Vector2(0f - vector.Y, vector.X);
		// A zero-length segment has no normal. The bounding-box overlap above is taken as the
		// answer.
		if ((double)normal.Length() == 0.0)
		{
			return true;
		}
		normal.Normalize();
		float offset = Vector2.Dot(origin, normal);
		Vector2[] corners = bounds.GetCorners();
		// Separating-axis test against the segment's line. If all four corners lie strictly on one
		// side, the box misses. A corner exactly on the line gives Sign 0, which counts as a hit.
		float firstSide = Vector2.Dot(corners[0], normal) - offset;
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
				// A visit returning false stops the whole query, not just this node.
				if (BoundsBox.Intersects(ref area, ref item.Bounds) && !visit(item))
				{
					return;
				}
			}
			if (!node.HasChildren())
			{
				continue;
			}
			QuadTreeNode<T0>[] children = node.Children;
			foreach (QuadTreeNode<T0> child in children)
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
				// The callback gets the original Start and End with the current clip fraction.
				RayCast subRay;
				subRay.Start = ray.Start;
				subRay.End = ray.End;
				subRay.MaxFraction = fraction;
				float result = visit(subRay, item);
				// A result of 0 ends the whole cast. A negative result skips this item and keeps
				// the fraction. A positive result clips the segment for everything after it. For
				// example, Start (0,0), End (10,0) and a result of 0.5 moves end to (5,0).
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
			QuadTreeNode<T0>[] children = node.Children;
			foreach (QuadTreeNode<T0> child in children)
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
			QuadTreeNode<T0>[] children = Children;
			foreach (QuadTreeNode<T0> child in children)
			{
				child.CollectItems(ref items);
			}
		}
	}

	public void RemoveItem(TreeItem<T0> item)
	{
		item.Node.Items.Remove(item);
	}

	/// <summary>
	/// Items must be collected before ClearNode, which drops the children and everything under
	/// them.
	/// </summary>
	public void Rebalance()
	{
		List<TreeItem<T0>> items = new List<TreeItem<T0>>();
		CollectItems(ref items);
		ClearNode();
		items.ForEach(Insert);
	}

	public void ClearNode()
	{
		Items.Clear();
		Children = null;
	}
}
public struct KeyFrame
{
	private Rectangle area;

	public TimeSpan Duration;

	public bool HasMode;

	public FrameFlag Mode;

	public KeyFrame(Rectangle area, TimeSpan duration)
	{
		Duration = duration;
		this.area = area;
		HasMode = false;
		Mode = FrameFlag.Default;
	}

	public KeyFrame(Rectangle area, TimeSpan duration, FrameFlag mode)
	{
		Duration = duration;
		this.area = area;
		HasMode = true;
		Mode = mode;
	}

	public Rectangle GetArea()
	{
		return area;
	}

	public bool Elapse(TimeSpan elapsed)
	{
		// Returns true only when elapsed strictly exceeds Duration. An equal span returns false.
		if (elapsed > Duration)
		{
			elapsed -= Duration;
			return true;
		}
		return false;
	}
}
