/*
 * Keeps one numbered slot's ordered list of entries (kind, label, variant), a current stage and
 * index, an enabled flag, and two key maps for the four directions, all in a binary file named
 * after the slot. The constructor reads that file if it exists; otherwise it builds entries with
 * one of two fill methods, each of which ends by calling Save. Save writes fields in the same
 * order the constructor reads them, so the two must change together. The three entry lists are
 * parallel: position i in each describes one entry, and the Get*Current methods read them at
 * index.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
		// The path is built from two looked-up strings around the slot number; Save builds the
		// same path, so a slot always maps to one file.
		if (Storage.Exists(Localizer.LookupString(159082275) + this.slot + Localizer.LookupString(159082286)))
		{
			using BinaryReader reader = new BinaryReader(File.OpenRead(Storage.GetPath(Localizer.LookupString(159082275) + this.slot + Localizer.LookupString(159082286))));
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
			// The enabled flag is read only if bytes remain after the key maps, so a file that
			// ends after the secondary keys still loads, leaving enabled false.
			if (reader.PeekChar() != -1)
			{
				enabled = reader.ReadBoolean();
			}
		}
		else
		{
			// A missing file in debug mode gets the exhaustive list from FillRandomDefaults;
			// otherwise the grouped, shuffled list is built.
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
	/// No bounds check: index must lie within the lists, or the indexer throws.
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
		// The key maps are passed to KeyUtil.ExportBindings before being written, so whatever that
		// call leaves in them is what gets saved.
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

	/// <summary>
	/// A direction missing from the map is written as 0, keeping each record at a fixed width of
	/// four ints per map for the constructor's reader.
	/// </summary>
	public void WriteKeyBinding(BinaryWriter writer, Dictionary<InputMode, Keys> bindings, InputMode mode)
	{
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
		// Adds three entries, one per variant 0 to 2, for each kind from Eighth up to but not
		// including TwentyFifth, skipping Sixteenth; this relies on the enum's declared order.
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
		Save();
	}

	/// <summary>
	/// Entries come in a fixed group order: three labelled entries, three generated ones, then
	/// three groups whose members are shuffled only within their group, and TwentyFifth last.
	/// </summary>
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

	/// <summary>
	/// Also true when the list is empty, since index 0 is at least Count - 1 = -1.
	/// </summary>
	public bool IsLastIndex()
	{
		return index >= kinds.Count - 1;
	}

	public void AddEntry(ActionKind kind, string label)
	{
		kinds.Add(kind);
		labels.Add(label);
		// Variants are drawn from 0 to 2, as the upper bound of Next is exclusive.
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

	/// <summary>
	/// Fisher–Yates shuffle: walking i down from the end, each position swaps with a random
	/// position at or before it. For three items, i = 2 swaps with one of 0..2, then i = 1 swaps
	/// with 0 or 1.
	/// </summary>
	private void Shuffle<T>(IList<T> list)
	{
		int i = list.Count;
		while (i > 1)
		{
			i--;
			int index = Debug.Random.Next(i + 1);
			T value = list[index];
			list[index] = list[i];
			list[i] = value;
		}
	}
}
