/*
 * Removes duplicate format data, so equal formats share one frozen instance. Set stores a cell
 * format on its holder at once and queues the holder; when the queue is full, or when Flush is
 * called, each queued format that is not yet frozen is swapped for the stored instance equal to
 * it. Freezing a new cell format first runs each of its six parts through its own dictionary, so
 * equal parts are shared too. Each dictionary maps a value to itself, so a lookup by equality
 * returns the stored object.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Styles;

internal sealed class FormatCache
{
	/// <summary>
	/// Upper bound for QueueCapacity; a larger value, such as 60000, is cut to 50000.
	/// </summary>
	public const int MaxQueueCapacity = 50000;

	private readonly List<IFormatHolder<CellFormatData>> queue
		= new List<IFormatHolder<CellFormatData>>();

	private readonly IDictionary<NumberData, NumberData> numbers
		= new Dictionary<NumberData, NumberData>();

	private readonly IDictionary<AlignmentData, AlignmentData> alignments
		= new Dictionary<AlignmentData, AlignmentData>();

	private readonly IDictionary<FontData, FontData> fonts
		= new Dictionary<FontData, FontData>();

	private readonly IDictionary<BorderData, BorderData> borders
		= new Dictionary<BorderData, BorderData>();

	private readonly IDictionary<FillData, FillData> fills
		= new Dictionary<FillData, FillData>();

	private readonly IDictionary<ProtectionData, ProtectionData> protections
		= new Dictionary<ProtectionData, ProtectionData>();

	private readonly IDictionary<CellFormatData, CellFormatData> cellFormats
		= new Dictionary<CellFormatData, CellFormatData>();

	public int QueueCapacity
	{
		get => this.queue.Capacity;
		// The queue is flushed before it is shrunk below its current count, because List.Capacity
		// throws when set lower than Count.
		set
		{
			var newCapacity = Math.Min(value, MaxQueueCapacity);

			if (newCapacity < this.queue.Count)
				this.Flush();

			this.queue.Capacity = newCapacity;
		}
	}

	/// <summary>
	/// Points every cached cell format that uses the removed style at the normal style instead.
	/// </summary>
	public void OnRemovingStyle(Style removedStyle, Style normalStyle)
	{
		// Matches are collected first because the dictionary cannot be changed while it is being
		// enumerated.
		var formatsWithRemovedStyle = new List<CellFormatData>();

		foreach (var format in this.cellFormats.Keys)
		{
			if (ReferenceEquals(format.Style, removedStyle))
				formatsWithRemovedStyle.Add(format);
		}

		foreach (var format in formatsWithRemovedStyle)
		{
			// Each entry is taken out before its style changes and is added back afterwards under
			// the changed value; TryAdd skips it when an equal format is already stored.
			this.cellFormats.Remove(format);
			format.SetStyleUnsafe(normalStyle);
			this.cellFormats.TryAdd(format, format);
		}
	}

	/// <summary>
	/// The holder sees the value at once, and the later flush replaces it with the shared instance.
	/// </summary>
	public void Set(IFormatHolder<CellFormatData> cellFormatHolder, CellFormatData value)
	{
		cellFormatHolder.Item = value;
		// Add value to queue to make it flush-able.
		this.Enqueue(cellFormatHolder);
	}

	/// <summary>
	/// Null and frozen items are not queued, since they need no caching. The list starts with no
	/// capacity: the first add grows it, and after that it is flushed each time it fills.
	/// </summary>
	private void Enqueue(IFormatHolder<CellFormatData> cellFormatHolder)
	{
		var item = cellFormatHolder.Item;

		// Only items that are set and not already frozen are queued.
		if (item != null && !item.IsFrozen)
		{
			// Flush if the queue is full.
			if (this.queue.Count == this.queue.Capacity)
				this.Flush();

			this.queue.Add(cellFormatHolder);
		}
	}

	/// <summary>
	/// Item is read again here because the holder may have been given a new value after it was
	/// queued. A holder queued twice is cached on the first pass and skipped on the second, because
	/// its item is then frozen.
	/// </summary>
	internal void Flush()
	{
		foreach (var cellFormatHolder in this.queue)
		{
			var cellFormatData = cellFormatHolder.Item;

			if (cellFormatData != null && !cellFormatData.IsFrozen)
				cellFormatHolder.Item = this.Cache(cellFormatData);
		}

		this.queue.Clear();
	}

	/// <summary>
	/// FreezeCellFormat replaces the plain Freeze, so a new cell format's parts are cached before
	/// the whole format is stored.
	/// </summary>
	public CellFormatData Cache(CellFormatData cellFormat)
	{
		return Cache(this.cellFormats, cellFormat, this.FreezeCellFormat);
	}

	public NumberData CacheNumber(NumberData number)
	{
		return Cache(this.numbers, number);
	}

	public AlignmentData CacheAlignment(AlignmentData alignment)
	{
		return Cache(this.alignments, alignment);
	}

	public FontData CacheFont(FontData font)
	{
		return Cache(this.fonts, font);
	}

	public BorderData CacheBorder(BorderData border)
	{
		return Cache(this.borders, border);
	}

	public FillData CacheFill(FillData fill)
	{
		return Cache(this.fills, fill);
	}

	public ProtectionData CacheProtection(ProtectionData protection)
	{
		return Cache(this.protections, protection);
	}

	/// <summary>
	/// The parts are swapped for shared instances before Freeze, so the frozen format refers to
	/// cached parts.
	/// </summary>
	private void FreezeCellFormat(CellFormatData cellFormat)
	{
		cellFormat.Number = this.CacheNumber(cellFormat.Number);
		cellFormat.Alignment = this.CacheAlignment(cellFormat.Alignment);
		cellFormat.Font = this.CacheFont(cellFormat.Font);
		cellFormat.Border = this.CacheBorder(cellFormat.Border);
		cellFormat.Fill = this.CacheFill(cellFormat.Fill);
		cellFormat.Protection = this.CacheProtection(cellFormat.Protection);

		cellFormat.Freeze();
	}

	private static T Cache<T>(IDictionary<T, T> cache, T item) where T : FormatData<T>
	{
		return Cache(cache, item, null);
	}

	/// <summary>
	/// Returns the stored instance equal to item if there is one; otherwise freezes item and stores
	/// it as both key and value. For example, with two equal unfrozen fonts a and b, the first call
	/// stores and returns a, frozen, and the second call returns a and leaves b unfrozen. A null or
	/// frozen item is returned as it is.
	/// </summary>
	private static T Cache<T>(IDictionary<T, T> cache, T item, Action<T>? freezeOverride) where T : FormatData<T>
	{
		// If item is frozen or null, return it.
		if (item is null || item.IsFrozen)
		{
			return item!;
		}

		T cachedItem;
		// Check if the the item already exists.
		if (!cache.TryGetValue(item, out cachedItem!))
		{
			if (freezeOverride != null)
				// Freeze format data item using freezeOverride action.
				freezeOverride(item);
			else
				//Freeze format data item.
				item.Freeze();
			//Add it to hash.
			cache.Add(item, cachedItem = item);
		}

		return cachedItem;
	}
}
