/*
 * Wraps a CID font dictionary and turns its width and vertical metric entries into per-CID
 * lookups. FromDictionary picks the Type 0 or Type 2 subclass from the Subtype entry, and each
 * wrapper registers itself as the dictionary's attached object. Widths, heights, the default
 * width, the default vertical metrics and the embedded font program are computed on first access
 * and cached in Defined fields; SaveWidths is the one path that writes widths back to DW and W.
 * GetWidth prefers a W value over DW, and GetHeight prefers a W2 entry, otherwise using the DW2
 * height with an origin x of half the CID's width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content.Text.CMaps;
using GemBox.Pdf.Content.Text.FontPrograms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text
{
	internal abstract class PdfCIDFont : PdfObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly PdfDictionary dictionary;

		// CID values range from 0 to 65535.
		private const int MaxCid = 0xFFFF;

		/// <summary>
		/// FromDictionary returns null for any subtype outside these two or for a missing subtype.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfObjectType[] expectedSubtypes = new[]
		{
			PdfObjectType.CIDFontType0, PdfObjectType.CIDFontType2
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo CIDSystemInfoEntryInfo = new PdfDictionaryEntryInfo(
			"CIDSystemInfo", PdfValueTypes.Dictionary, 277, PdfVersion.PDF_1_0, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DWEntryInfo = new PdfDictionaryEntryInfo(
			"DW", PdfValueTypes.Number, 277, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo WEntryInfo = new PdfDictionaryEntryInfo(
			"W", PdfValueTypes.Array, 278, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DW2EntryInfo = new PdfDictionaryEntryInfo(
			"DW2", PdfValueTypes.Array, 278, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo W2EntryInfo = new PdfDictionaryEntryInfo(
			"W2", PdfValueTypes.Array, 278, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo WEntryNumberItemInfo = new PdfArrayItemInfo(
			PdfValueTypes.Number, 279, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo WEntryNumberOrArrayItemInfo = new PdfArrayItemInfo(
			PdfValueTypes.Number | PdfValueTypes.Array, 279, PdfValueOptions.Required);

		/// <summary>
		/// Caches filled by the lazy properties below; defaultOriginOffsetY is set together with
		/// defaultHeight and is valid only once defaultHeight is defined.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<double> defaultWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<double> defaultHeight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double defaultOriginOffsetY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfCIDFontWidths> widths;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfCIDFontHeights> heights;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfFontProgram> embeddedFontProgram;


		internal sealed override PdfBasicCollection Source => dictionary;

		internal sealed override PdfDictionary Dictionary => dictionary;

		internal abstract override PdfObjectType Subtype { get; set; }


		internal static PdfCIDFont? FromDictionary(PdfDictionary dictionary)
		{
			var subtype = dictionary.GetSubtypeValue(required: true, false, true, expectedSubtypes);

			if (subtype != null)
			{
				switch (subtype)
				{
					case PdfObjectType.CIDFontType0:
						return dictionary.GetOrCreateAttachedObject<PdfType0CIDFont>();
					case PdfObjectType.CIDFontType2:
						return dictionary.GetOrCreateAttachedObject<PdfType2CIDFont>();
				}
			}
			return null;
		}

		/// <summary>
		/// Registering as the attached object links the dictionary back to this wrapper.
		/// </summary>
		private protected PdfCIDFont(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		/// <summary>
		/// Builds a new indirect font dictionary; the widths go only into the cache field, and
		/// nothing reaches DW or W until SaveWidths runs.
		/// </summary>
		internal PdfCIDFont(PdfCIDSystemInfo characterCollection, PdfFontDescriptor fontDescriptor, PdfCIDFontWidths widths)
			: this(PdfDictionary.CreateIndirect())
		{
			this.widths = widths;

			Initialize();

			BaseFont = fontDescriptor.FontName;
			CharacterCollection = characterCollection;
			FontDescriptor = fontDescriptor;
		}

		protected abstract PdfFontProgram? GetEmbeddedFontProgram();

		internal override void Initialize()
		{
			Type = PdfObjectType.Font;
		}

		internal sealed override PdfObjectType Type
		{
			get => this.GetTypeValue(required: true, PdfObjectType.Font);
			set => this.SetTypeValue(value, required: true, PdfObjectType.Font);
		}

		internal PdfFontName BaseFont
		{
			get => new PdfFontName(dictionary.GetValue<PdfName>(PdfBasicFont.BaseFontEntryInfo));
			set => dictionary[PdfBasicFont.BaseFontEntryInfo] = value.ValueOrNull;
		}

		internal PdfCIDSystemInfo CharacterCollection
		{
			get => dictionary.GetValue<PdfDictionary>(CIDSystemInfoEntryInfo).GetOrCreateAttachedObject<PdfCIDSystemInfo>();
			private set => dictionary[CIDSystemInfoEntryInfo] = value?.Dictionary.AsSettable(false);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFontDescriptor FontDescriptor
		{
			get => dictionary.GetValue<PdfDictionary>(PdfSimpleFont.FontDescriptorEntryInfo).GetOrCreateAttachedObject<PdfFontDescriptor>();
			private set => dictionary[PdfSimpleFont.FontDescriptorEntryInfo] = value?.Dictionary;
		}

		/// <summary>
		/// Resolved by the subclass on first access, then served from the cache.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFontProgram? EmbeddedFontProgram => embeddedFontProgram.IsDefined ? embeddedFontProgram : embeddedFontProgram = GetEmbeddedFontProgram();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double DWEntry
		{
			// An absent DW reads as 1000, and setting 1000 removes the entry instead of writing
			// it.
			get => ((PdfNumber?)Dictionary[DWEntryInfo])?.Value ?? 1000;
			set => dictionary[DWEntryInfo] = value == 1000 ? null : PdfNumber.Create(value);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray? WEntry
		{
			get => dictionary.GetValue<PdfArray>(WEntryInfo);
			set => dictionary[WEntryInfo] = value?.AsSettable(false);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray? DW2Entry => dictionary.GetValue<PdfArray>(DW2EntryInfo);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray? W2Entry => dictionary.GetValue<PdfArray>(W2EntryInfo);


		/// <summary>
		/// Read from DW once; SaveWidths updates or clears this cache when it rewrites DW.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double DefaultWidth => defaultWidth.IsDefined ? defaultWidth : defaultWidth = DWEntry;

		/// <summary>
		/// Parsed from W on first use unless the constructor already supplied widths.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCIDFontWidths? Widths => widths.IsDefined ? widths : widths = CreateWidths();

		/// <summary>
		/// W holds groups of either c [w1 w2 ...] or cfirst clast w: for [1 [500 600] 10 12 300],
		/// CID 1 gets 500, CID 2 gets 600 and CIDs 10 to 12 get 300. Later groups overwrite earlier
		/// ones for the same CID, and a missing W gives an empty table.
		/// </summary>
		private PdfCIDFontWidths CreateWidths()
		{
			var dictionary = new Dictionary<int, double>();
			var wEntry = WEntry;
			if (wEntry != null)
			{
				for (int i = 0; i < wEntry.Count;)
				{
					var firstCode = wEntry.GetValue<PdfInteger>(i++, WEntryNumberItemInfo).Value;
					var number = wEntry.GetValue(i++, WEntryNumberOrArrayItemInfo);

					switch (number.ObjectType)
					{
						case PdfBasicObjectType.Number:
							var lastCode = ((PdfInteger)number).Value;
							var width = wEntry.GetValue<PdfNumber>(i++, WEntryNumberItemInfo).Value;
							// The range form is clamped to 0 through MaxCid, so a range past 65535
							// stops there.
							for (int cid = Math.Max(firstCode, 0), endCid = Math.Min(lastCode, MaxCid); cid <= endCid; cid++)
								dictionary[cid] = width;
							break;
						case PdfBasicObjectType.Array:
							var array = (PdfArray)number;
							for (int j = 0; j < array.Count; j++)
								dictionary[firstCode++] = array.GetValue<PdfNumber>(j, WEntryNumberItemInfo).Value;
							break;
					}
				}
			}
			return new PdfCIDFontWidths(dictionary);
		}

		/// <summary>
		/// Needs widths to be defined, as after the widths constructor. When ToDefaultWidth yields
		/// a value, only DW is written and W is removed. Otherwise DW is reset to 1000, which
		/// deletes it, W is rebuilt from the table, and the default width cache is cleared so it
		/// reads DW again.
		/// </summary>
		internal void SaveWidths()
		{
			var defaultWidth = widths.Value.ToDefaultWidth();

			if (defaultWidth != null)
			{
				this.defaultWidth = defaultWidth.Value;
				DWEntry = this.defaultWidth.Value;
				WEntry = null;
			}
			else
			{
				this.defaultWidth = Defined<double>.Undefined;
				DWEntry = 1000;
				WEntry = widths.Value.ToArray();
			}
		}


		/// <summary>
		/// Tested through defaultHeight, since this plain double has no defined flag of its own.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double DefaultOriginOffsetY
		{
			get
			{
				if (!defaultHeight.IsDefined)
					CreateDefaultHeight();

				return defaultOriginOffsetY;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double DefaultHeight
		{
			get
			{
				if (!defaultHeight.IsDefined)
					CreateDefaultHeight();

				return defaultHeight;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCIDFontHeights? Heights => heights.IsDefined ? heights : heights = CreateHeights();

		/// <summary>
		/// DW2 gives the origin's vertical position first and the height second; without DW2 the
		/// values are 880 and -1000.
		/// </summary>
		private void CreateDefaultHeight()
		{
			var dw2Entry = DW2Entry?.GetOrCreateAttachedObject<PdfNumberCollection>();
			if (dw2Entry != null)
			{
				defaultOriginOffsetY = dw2Entry[0];
				defaultHeight = dw2Entry[1];
			}
			else
			{
				defaultOriginOffsetY = 880;
				defaultHeight = -1000;
			}
		}

		/// <summary>
		/// W2 groups are c [h vx vy ...] or cfirst clast h vx vy: for [5 [-1000 500 880] 20 21 -900
		/// 400 800], CID 5 gets height -1000 with offset (500, 880), and CIDs 20 and 21 get -900
		/// with offset (400, 800).
		/// </summary>
		private PdfCIDFontHeights CreateHeights()
		{
			var dictionary = new Dictionary<int, PdfCIDFontHeight>();

			var wEntry2 = W2Entry;
			if (wEntry2 != null)
			{
				for (int i = 0; i < wEntry2.Count;)
				{
					var firstCode = wEntry2.GetValue<PdfInteger>(i++, WEntryNumberItemInfo).Value;
					var number = wEntry2.GetValue(i++, WEntryNumberOrArrayItemInfo);

					switch (number.ObjectType)
					{
						case PdfBasicObjectType.Number:
							var lastCode = ((PdfInteger)number).Value;
							var height = CreateCIDFontHeight(wEntry2, i);
							// Skips the three numbers CreateCIDFontHeight read, so i lands on the
							// next group's first CID.
							i += 3;
							for (int cid = Math.Max(firstCode, 0), endCid = Math.Min(lastCode, MaxCid); cid <= endCid; cid++)
								dictionary[cid] = height;
							break;
						case PdfBasicObjectType.Array:
							var array = (PdfArray)number;
							// Each CID takes three numbers, so the inner array is walked in steps
							// of three.
							for (int j = 0; j < array.Count; j += 3)
								dictionary[firstCode++] = CreateCIDFontHeight(array, j);
							break;
					}
				}
			}
			return new PdfCIDFontHeights(dictionary);
		}

		/// <summary>
		/// Reads the height, then the x and y of the origin offset, from three consecutive items
		/// starting at index.
		/// </summary>
		private static PdfCIDFontHeight CreateCIDFontHeight(PdfArray array, int index)
		{
			return new PdfCIDFontHeight(
				array.GetValue<PdfNumber>(index, WEntryNumberItemInfo).Value,
				new PdfPoint(
					array.GetValue<PdfNumber>(index + 1, WEntryNumberItemInfo).Value,
					array.GetValue<PdfNumber>(index + 2, WEntryNumberItemInfo).Value
				)
			);
		}

		/// <summary>
		/// Gets the width of a character with the <paramref name="cid"/> CID code.
		/// </summary>
		/// <param name="cid">The character's CID code.</param>
		internal double GetWidth(int cid)
		{
			// Widths array takes priority over default width
			return Widths?[cid] is { } width && !double.IsNaN(width) ? width : DefaultWidth;
		}

		/// <summary>
		/// Gets the height of a character with the <paramref name="cid"/> CID code.
		/// </summary>
		/// <param name="cid">The character's CID code.</param>
		internal PdfCIDFontHeight GetHeight(int cid)
		{
			// Heights array takes priority over default height
			return Heights?[cid] ?? new PdfCIDFontHeight(DefaultHeight, new PdfPoint(GetWidth(cid) / 2, DefaultOriginOffsetY));
		}
	}

	/// <summary>
	/// One CID's vertical metric: a height value and the position of its vertical origin offset.
	/// </summary>
	internal struct PdfCIDFontHeight
	{
		public double Height { get; }

		public PdfPoint OriginOffset { get; }

		public PdfCIDFontHeight(double height, PdfPoint originOffset)
		{
			Height = height;
			OriginOffset = originOffset;
		}
	}

	/// <summary>
	/// Lookup over the parsed W2 entries; CIDs not listed return null from the indexer.
	/// </summary>
	internal sealed class PdfCIDFontHeights
	{
		private readonly IDictionary<int, PdfCIDFontHeight> dictionary;


		public PdfCIDFontHeights(IDictionary<int, PdfCIDFontHeight> dictionary)
		{
			this.dictionary = dictionary;
		}

		public PdfCIDFontHeight? this[int cid] => dictionary.TryGetValue(cid, out var height) ? height : null;

		public double GetHeight(int cid)
		{
			// An unlisted CID gives NaN here rather than a default, and null from GetOriginOffset.
			return this[cid]?.Height ?? double.NaN;
		}

		public PdfPoint? GetOriginOffset(int cid)
		{
			return this[cid]?.OriginOffset;
		}
	}
}
