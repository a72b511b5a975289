/*
 * Holds a list of tag entries that is parsed lazily from raw bytes. Every entry accessor goes
 * through EnsureLoaded, which reads the bytes with a TiffReader on first use and records the
 * reader's tag list and two offsets; until then ToBytes hands back the original bytes unchanged.
 * Once loaded, entries are looked up, updated or removed by tag and serialized again by an
 * EntryWriter using the current mode.
 */
using System;
using System.Collections.Generic;

internal sealed partial class EntryCollection : XmlPayloadBase<EntryCollection>
{
	private readonly byte[] data;
	private List<IRecordNode> entries;
	private int secondOffset;
	private int firstOffset;
	private EntryMode mode;
	private IReadOnlyList<ExifTagId> targets;

	public EntryCollection()
		: this((byte[])null)
	{
	}

	public EntryCollection(byte[] data)
	{
		SetMode(EntryMode.All);
		this.data = data;
		SetTargets(Array.Empty<ExifTagId>());
	}

	internal EntryCollection(List<IRecordNode> entries, IReadOnlyList<ExifTagId> targets)
	{
		SetMode(EntryMode.All);
		this.entries = entries;
		SetTargets(targets);
	}

	private EntryCollection(EntryCollection source)
	{
		Guard.NotNull(source, StringTable.GetLabel(-535578578));
		SetMode(source.GetMode());
		firstOffset = source.firstOffset;
		secondOffset = source.secondOffset;

		IReadOnlyList<ExifTagId> sourceTargets = source.GetTargets();
		if (sourceTargets.Count > 0)
			SetTargets(new List<ExifTagId>(sourceTargets));
		else
			SetTargets(Array.Empty<ExifTagId>());

		// Entries are deep-copied only if the source was already parsed; an unparsed source passes
		// its raw bytes instead, so the clone parses its own copy later.
		if (source.entries != null)
		{
			entries = new List<IRecordNode>(source.GetEntries().Count);
			foreach (IRecordNode entry in source.GetEntries())
				entries.Add(entry.Copy());
		}

		if (source.data != null)
		{
			data = new byte[source.data.Length];
			source.data.AsSpan().CopyTo(data);
		}
	}

	public EntryMode GetMode()
	{
		return mode;
	}

	public void SetMode(EntryMode value)
	{
		mode = value;
	}

	public IReadOnlyList<ExifTagId> GetTargets()
	{
		return targets;
	}

	private void SetTargets(IReadOnlyList<ExifTagId> value)
	{
		targets = value;
	}

	public IReadOnlyList<IRecordNode> GetEntries()
	{
		EnsureLoaded();
		return entries;
	}

	public IValueHolder<TValueType> FindEntry<TValueType>(ArraySourceFactory<TValueType> tag)
	{
		IRecordNode entry = FindItem(tag);
		if (entry != null)
			return (IValueHolder<TValueType>)entry;
		return null;
	}

	public bool RemoveEntry(ExifTagId tag)
	{
		EnsureLoaded();
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].GetParent() == tag)
			{
				entries.RemoveAt(i);
				// Only the first entry with the tag is removed.
				return true;
			}
		}
		return false;
	}

	public void SetEntryValue<TValueType>(ArraySourceFactory<TValueType> tag, TValueType value)
	{
		UpsertEntry(tag, value);
	}

	public byte[] ToBytes()
	{
		if (entries == null)
			return data;

		// A parsed but empty collection serializes to zero bytes rather than to the original data.
		if (entries.Count == 0)
			return Array.Empty<byte>();

		var writer = new EntryWriter(entries, GetMode());
		return writer.GetBytes();
	}

	public EntryCollection Clone()
	{
		return new EntryCollection(this);
	}

	internal IRecordNode FindItem(ExifTagId tag)
	{
		foreach (IRecordNode entry in GetEntries())
		{
			if (entry.GetParent() == tag)
				return entry;
		}
		return null;
	}

	internal void UpsertEntry(ExifTagId tag, object value)
	{
		foreach (IRecordNode entry in GetEntries())
		{
			if (entry.GetParent() == tag)
			{
				entry.SetValue(value);
				return;
			}
		}

		ComparableValue created = ExifValueFactory.CreateValue(tag);
		// When the factory has no value type for the tag, the upsert throws and no entry is added.
		if (created is null)
			throw new NotSupportedException();

		created.SetValue(value);
		entries.Add((IRecordNode)created);
	}

	internal void SetDimensions(ImageSize size)
	{
		SetDimension(ExifTagId.PixelXDimension(), size.GetWidth());
		SetDimension(ExifTagId.PixelYDimension(), size.GetHeight());
	}

	private void EnsureLoaded()
	{
		if (entries != null)
			return;

		// With no bytes, loading yields an empty list, so later adds start from scratch.
		if (data == null)
		{
			entries = new List<IRecordNode>();
			return;
		}

		var reader = new TiffReader(data);
		entries = reader.ReadEntries();

		if (reader.Records.Count > 0)
			SetTargets(new List<ExifTagId>(reader.Records));
		else
			SetTargets(Array.Empty<ExifTagId>());

		secondOffset = (int)reader.GetSecondOffset();
		firstOffset = (int)reader.GetFirstOffset();
	}
}
