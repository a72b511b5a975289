/*
 * Wraps three unrelated pieces of the program. The first is a PDF optional content group over a
 * dictionary, keyed by a required label string. The second is a Collection<T> base that sends
 * every insert, replace, remove and clear through validation and notification hooks. The third is
 * a JPEG 2000 reader that walks the file's boxes, or a raw codestream's SIZ segment, to get the
 * image size and resolution. That reader never decodes pixels and hands the source bytes on
 * unchanged.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class OptionalContentGroup : PdfBaseObject
{
	/// <summary>
	/// Runs once before the type is first used, handing DataSource2.bnmd a factory that wraps an
	/// existing PdfDictionary in this type.
	/// </summary>
	static OptionalContentGroup()
	{
		DataSource2.bnmd(TypeFactory.axri<OptionalContentGroup>(dictionary => new OptionalContentGroup(dictionary)));
	}

	private OptionalContentGroup(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	/// <summary>
	/// Builds a new indirect dictionary, then sets the OCG access flag through the override below,
	/// so a fresh group carries that flag before any caller sees it.
	/// </summary>
	internal static OptionalContentGroup Create()
	{
		OptionalContentGroup rVal = new OptionalContentGroup(PdfDictionary.CreateIndirect(0));
		rVal.__n261a26a857acbe9fc60148c4();
		return rVal;
	}

	internal override void __n261a26a857acbe9fc60148c4()
	{
		this.SetAccessFlags(AccessFlags.OCG);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override AccessFlags GetAccessFlags()
	{
		return AnnotationExtensions.GetFlagValue(this, true, AccessFlags.OCG);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetAccessFlags(AccessFlags value)
	{
		AnnotationExtensions.SetFlagValue(this, value, true, AccessFlags.OCG);
	}

	public string GetLabel()
	{
		return ccia.GetInheritableValue(labelKey).ToString();
	}

	/// <summary>
	/// Null is rejected before parsing, so the stored label always comes from ByteSequence.Parse.
	/// </summary>
	public void SetLabel(string value)
	{
		if (value == null)
			throw new ArgumentNullException(ResourceStrings.GetString(-1864708570));
		ccia.SetInheritableValue(labelKey, ByteSequence.Parse(value));
	}

	/// <summary>
	/// Returning the label makes debugger views and string formatting show the group's name.
	/// </summary>
	public override string ToString()
	{
		return GetLabel();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor labelKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922572), PdfObjectType2.String, 230, PdfVersion.PDF_1_0, PdfRequirement.Required, (PdfRequirement?)null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor intentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706361), PdfObjectType2.NameOrArray, 230, PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor usageKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708558), PdfObjectType2.Dictionary, 230, PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);
}

/// <summary>
/// The four Collection&lt;T&gt; mutation overrides are sealed, so subclasses customise behaviour
/// only through ValidateItem, OnItemInserted and OnItemRemoving.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(External.Fixed.CollectionDebugView<>))]
internal abstract class HookedCollection<T> : System.Collections.ObjectModel.Collection<T>
{
	internal HookedCollection()
	{
	}

	internal HookedCollection(System.Collections.Generic.IList<T> list)
		: base(list)
	{
	}

	public T GetFirst()
	{
		// An empty collection yields default(T), which is null for reference types, instead of
		// throwing.
		if (Count <= 0)
			return default(T);
		else
			return this[0];
	}

	public T GetLast()
	{
		if (Count <= 0)
			return default(T);
		else
			return this[Count - 1];
	}

	/// <summary>
	/// Walks depth-first in pre-order, lazily. Each item is yielded if it is a T2 and match accepts
	/// it (a null match accepts all); then its child collection from converter is walked the same
	/// way. The converter runs even for items that are not T2. For example, items [A, B] where A's
	/// children are [C] yield A, C, B.
	/// </summary>
	protected System.Collections.Generic.IEnumerable<T2> EnumerateFiltered<T2>(Converter<T, HookedCollection<T>> converter, Predicate<T2> match) where T2 : class, T
	{
		foreach (T t in this)
		{
			T2 item = t as T2;
			if (item != null && (match == null || match(item)))
				yield return item;

			if (converter != null)
			{
				HookedCollection<T> children = converter(t);
				if (children != null)
				{
					foreach (T2 childItem in children.EnumerateFiltered<T2>(converter, match))
					{
						yield return childItem;
					}
				}
			}
		}
	}

	public T[] CopyToArray()
	{
		// The cast relies on Items being a List<T>, which is what the parameterless constructor
		// gives.
		return ((System.Collections.Generic.List<T>)Items).ToArray();
	}

	protected virtual void ValidateItem(int index, T item)
	{
		// The object cast lets the null test compile for an unconstrained T; value types never
		// fail it.
		if ((object)item == null)
			throw new ArgumentNullException(ResourceStrings.GetString(-1865249723));
	}

	protected virtual void OnItemInserted(int index, T item)
	{
	}

	protected virtual void OnItemRemoving(int index)
	{
	}

	protected sealed override void InsertItem(int index, T item)
	{
		// Validating before storing means a throwing validator leaves the collection unchanged,
		// and the hook afterwards sees the item already in place.
		ValidateItem(index, item);
		base.InsertItem(index, item);
		OnItemInserted(index, item);
	}

	protected sealed override void RemoveItem(int index)
	{
		OnItemRemoving(index);
		base.RemoveItem(index);
	}

	protected sealed override void SetItem(int index, T item)
	{
		ValidateItem(index, item);
		// The old item is still at index when the removal hook runs; the new item is stored before
		// the insertion hook.
		OnItemRemoving(index);
		base.SetItem(index, item);
		OnItemInserted(index, item);
	}

	protected sealed override void ClearItems()
	{
		// Every index gets its removal hook while all items are still present, then everything is
		// cleared at once; Count is re-read on each pass, so hooks must not change the collection.
		for (int i = 0; i < this.Count; i++)
			OnItemRemoving(i);
		base.ClearItems();
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865249718), this.Count);
	}
}

internal sealed class Jp2Image : ImageReaderBase, IImageInfo
{
	/// <summary>
	/// Reads each box header as a 4-byte big-endian length and a 4-byte type. Offsets count from
	/// start, so end acts as a length. After each yield the caller can read the box body from the
	/// current position, and the loop then re-seeks to start + offset. For example, a box of length
	/// 20 at offset 0 yields Jp2Box(0, 20, ...), and the next header is read at start + 20. The
	/// saved position is restored only when the walk runs to completion.
	/// </summary>
	internal static System.Collections.Generic.IEnumerable<Jp2Box> EnumerateBoxes(System.IO.Stream stream, long start, long end)
	{
		long savedPosition = stream.Position;
		stream.Position = start;
		long offset = 0;

		while (offset < end)
		{
			int boxLength = BigEndianReader2.axjj(stream);
			offset += 4;
			JpegBoxType type = (JpegBoxType)BigEndianReader2.axjj(stream);
			offset += 4;

			switch (boxLength)
			{
				case 0: // to the end of the data
					yield return new Jp2Box(offset - 8, boxLength, type, 0);
					offset = end;
					break;
				case 1: // 64 bit XLBox
					long extendedLength = BigEndianReader2.axjr(stream);
					offset += 8;
					// An extended length below its own 16-byte header is malformed, so the walk
					// stops.
					if (extendedLength < 16)
					{
						offset = end;
						break;
					}
					yield return new Jp2Box(offset - 16, boxLength, type, extendedLength);
					offset += extendedLength - 16;
					break;
				default: // 32 bit LBox.
					// A length below the 8-byte header is malformed, so the walk stops.
					if (boxLength < 8)
					{
						offset = end;
						break;
					}
					yield return new Jp2Box(offset - 8, boxLength, type, 0);
					offset += boxLength - 8;
					break;
			}

			stream.Position = start + offset;
		}

		stream.Position = savedPosition;
	}

	internal Jp2Image(System.IO.Stream stream, bool isPart15)
		: base(stream, ImageFormat2.Jpeg2000)
	{
		this.isPart15 = isPart15;

		// isPart15 selects a raw codestream, scanned for its SIZ marker segment; otherwise the
		// boxed file format is walked.
		if (this.isPart15)
		{
			foreach (CodestreamSegment o in CodestreamReader.ctkd(stream, 0, stream.Length))
			{
				if (o.bopf() == MarkerCode.SIZ)
				{
					stream.Position += 2; // "Rsiz"
					int xSiz = BigEndianReader2.axjj(stream); // width
					int ySiz = BigEndianReader2.axjj(stream); // height
					int xOSiz = BigEndianReader2.axjj(stream);
					int yOSiz = BigEndianReader2.axjj(stream);
					// Image size is the reference grid minus the image offset; for example, Xsiz
					// 1024 and XOsiz 24 give a width of 1000.
					this.width = xSiz - xOSiz;
					this.height = ySiz - yOSiz;
				}
			}
		}
		else
		{
			foreach (var item in EnumerateBoxes(stream, 0, stream.Length))
			{
				if (item.bdts() == JpegBoxType.Jp2HeaderBox)
				{
					long jp2hBoxStart, jp2hBoxLength;
					item.bdtu(0, stream, out jp2hBoxStart, out jp2hBoxLength);
					foreach (var jp2hBoxItem in EnumerateBoxes(stream, jp2hBoxStart, jp2hBoxLength))
					{
						switch (jp2hBoxItem.bdts())
						{
							case JpegBoxType.ImageHeaderBox:
								// The image header box stores height before width, read straight
								// after the child box's header.
								this.height = BigEndianReader2.axjj(stream);
								this.width = BigEndianReader2.axjj(stream);
								break;
							case JpegBoxType.res:
								long resBoxStart, resBoxLength;
								jp2hBoxItem.bdtu(jp2hBoxStart, stream, out resBoxStart, out resBoxLength);
								foreach (var resBoxItem in EnumerateBoxes(stream, resBoxStart, resBoxLength))
								{
									if (resBoxItem.bdts() == JpegBoxType.resd)
									{
										int vRn = BigEndianReader2.axjf(stream);
										int vRd = BigEndianReader2.axjf(stream);
										ushort hRn = BigEndianReader2.axjf(stream);
										int hRd = BigEndianReader2.axjf(stream);
										int vRe = (sbyte)stream.ReadByte();
										int hRe = (sbyte)stream.ReadByte();
										// Each resolution is numerator / denominator * 10^exponent
										// per metre, passed with 0.0254 metres per inch. For
										// example, 2835 / 1 * 10^0 is 2835 per metre, about 72 per
										// inch.
										ImageReaderBase.__nf923a50195437a9109feab8c(hRn / (double)hRd * Math.Pow(10, hRe), vRn / (double)vRd * Math.Pow(10, vRe), 0.0254, out this.horizontalDpi, out this.verticalDpi);
									}
								}
								break;
						}
					}
				}
			}
		}
	}

	// It currently supports only 1 image in file.
	[System.Runtime.CompilerServices.SpecialName]
	protected override int GetPageCount()
	{
		return 1;
	}

	protected override void GetPageSize(int page, out int width, out int height)
	{
		width = this.width;
		height = this.height;
	}

	protected override void __nf923a50195437a9109feab8c(int page, out double horizontalDpi, out double verticalDpi)
	{
		horizontalDpi = this.horizontalDpi;
		verticalDpi = this.verticalDpi;
	}

	protected override DecodeOptions GetPageOptions(int page)
	{
		return DecodeOptions.Default;
	}

	protected override ColorValue2[] GetPageTags(int page)
	{
		return null;
	}

	protected override byte[] GetPageData(int page)
	{
		return null;
	}

	internal override ImageMetadata __n183ea9d86c99bdea18e6a10a()
	{
		return null;
	}

	internal override FrameMetadata __n183ea9d86c99bdea18e6a10a(int page)
	{
		return null;
	}

	protected override void DecodePage(int page, System.Action<ArraySegment<byte>> dataCallback, DecodeOptions colorDepth = DecodeOptions.Default, DecodeHints colorPalette = null, ConversionOptions size = default(ConversionOptions), System.Buffers.ArrayPool<byte> arrayPool = null)
	{
		// Pixel decoding is not available here; the image can only be measured and copied.
		throw new NotSupportedException();
	}

	internal override ImageReaderBase CreateSubImage(int page, DecodeOptions colorDepth)
	{
		throw new NotSupportedException();
	}

	int IImageInfo.__nc16ad7b1ec6efadc20546f48()
	{
		return this.isPart15 ? 0 : 15;
	}

	int IImageInfo.__n340ff2d6081c18e10392f956()
	{
		return this.width;
	}

	int IImageInfo.__n1436947845479ea5a069846f()
	{
		return this.height;
	}

	double IImageInfo.__nf0512e8713b8233cec63941d()
	{
		return this.horizontalDpi;
	}

	double IImageInfo.__n9feb4b2a083c668002dbaf53()
	{
		return this.verticalDpi;
	}

	Orientation3 IImageInfo.__n41ff2bc3a00b9b6341b32ef3()
	{
		return Orientation3.RotateNoneFlipNone;
	}

	byte[] IImageInfo.__nf6f027276776ccdf999171b7()
	{
		return null;
	}

	bool IImageInfo.__n0bdfd177a2f4647b68782250(int index, out bool multichannel)
	{
		// Only index 0 answers true, with multichannel false; any other index answers false with
		// multichannel true.
		multichannel = index != 0;
		return !multichannel;
	}

	void IImageInfo.__nf5147081492306ff8137df00(IDrawingSurface writerStream, IPageSetup fileWriteOptions, System.Buffers.ArrayPool<byte> arrayPool)
	{
		using (var toStream = writerStream.OpenOutput())
		{
			// Rewinding is needed because the constructor's header reads moved the stream;
			// otherwise the copy would lose the leading bytes.
			this.GetStream().Position = 0;
			this.GetStream().CopyTo(toStream);
		}
	}

	private readonly bool isPart15;
	private readonly int width;
	private readonly int height;
	/// <summary>
	/// The resolution fields start as NaN, so a file without a resd box reports NaN for both.
	/// </summary>
	private readonly double horizontalDpi = Double.NaN;
	private readonly double verticalDpi = Double.NaN;
}
