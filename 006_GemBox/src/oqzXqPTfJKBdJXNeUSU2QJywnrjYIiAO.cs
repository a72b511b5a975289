/*
 * Wraps a PDF dictionary as a form field node and reads and writes its entries through descriptor
 * keys and GetInheritableValue. The wrapper and dictionary point at each other, so a parent
 * dictionary can be mapped back to its FieldList or FormField. The destination and action entries
 * are kept mutually exclusive by the public setters, flags live in one bit mask that is dropped
 * when zero, and an all-zero color is stored as no color. The sign of the child count carries the
 * negated state. CurveBase holds an int table with a text dump, and CompoundFile holds sector
 * layout fields and rounding helpers.
 */
using System;
using System.Diagnostics;

internal sealed partial class FormField : CidSystemInfoBase, IDictionaryHolder, ILinkHolder
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor TextDefinitionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865338545), PdfObjectType2.String, 376, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ParentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715282), PdfObjectType2.Dictionary, 376, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FirstChildKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724299), PdfObjectType2.Dictionary, 376, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor LastChildKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865085748), PdfObjectType2.Dictionary, 376, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor DestinationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697550), PdfObjectType2.Destination, 377, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ActionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222029), PdfObjectType2.Dictionary, 377, PdfVersion.PDF_1_1, PdfRequirement.Optional, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865220367), PdfObjectType2.Array, 377, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FlagsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223737), PdfObjectType2.Number, 377, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FieldList childFields;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BorderBuilder settings;
	/// <summary>
	/// Registers a factory so the data source can wrap a dictionary of this type in a FormField.
	/// </summary>
	static FormField()
	{
		DataSource2.Register(TypeFactory.Create<FormField>(dictionary => new FormField(dictionary)));
	}
	private FormField(PdfDictionary dictionary)
	{
		pdfDictionary = dictionary;
		// The back link set here is what ParentNode relies on to turn a parent dictionary into a
		// FieldList.
		pdfDictionary.Owner = this;
	}
	internal override DataSource2 Source
	{
		get
		{
			return this.pdfDictionary;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfDictionary AsDictionary()
	{
		return this.pdfDictionary;
	}
	internal PdfDictionary GetParentDictionary()
	{
		return (PdfDictionary)this.pdfDictionary.GetInheritableValue(ParentKey);
	}
	public FieldList ParentNode
	{
		get
		{
			// A missing parent gives null; a parent owned by a FieldList is returned as is; a
			// parent owned by a FormField yields that field's child list; any other owner throws
			// InvalidOperationException.
			var parent = this.GetParentDictionary();
			if (parent == null)
			{
				return null;
			}
			object owner = parent.Owner;
			if (owner is FieldList list)
			{
				return list;
			}
			if (owner is FormField field)
			{
				return field.GetChildFields();
			}
			throw new InvalidOperationException();
		}
	}
	public FormField Parent
	{
		get
		{
			// Null when there is no parent or when the parent list has no owning field.
			return this.ParentNode?.OwnerField;
		}
	}
	internal static FormField CreateNew()
	{
		var result = new FormField(PdfDictionary.Create());
		result.Initialize();
		return result;
	}
	private bool HasChildren()
	{
		return FieldList.HasEntries(this.pdfDictionary);
	}
	public FieldList GetChildFields()
	{
		// Created on first use and cached, so every call returns the same list over this
		// dictionary.
		if (this.childFields == null)
		{
			this.childFields = new FieldList(this.pdfDictionary);
		}
		return this.childFields;
	}
	public string GetTextDefinition()
	{
		return ((ByteSequence)this.pdfDictionary.GetInheritableValue(TextDefinitionKey)).ToString();
	}
	public void SetTextDefinition(string name)
	{
		// A null name throws before the dictionary is touched.
		ArgumentValidator.ThrowIfNull(name, ResourceStrings.GetString(-1865273197));
		this.pdfDictionary.SetInheritableValue(TextDefinitionKey, ByteSequence.Parse(name));
	}
	internal FormField FirstChild
	{
		set
		{
			this.pdfDictionary.SetInheritableValue(FirstChildKey, value != null ? value.AsDictionary() : null);
		}
	}
	internal FormField LastChild
	{
		set
		{
			this.pdfDictionary.SetInheritableValue(LastChildKey, value != null ? value.AsDictionary() : null);
		}
	}
	public Destination Appearance
	{
		get
		{
			// A Name or String entry is resolved as a named destination against the document that
			// owns this dictionary; an Array is read as an explicit destination; any other type,
			// or no entry, gives null.
			var pdfObject = this.pdfDictionary.GetInheritableValue(DestinationKey);
			PdfObjectType? pdfObjectType;
			if (pdfObject == null)
			{
				pdfObjectType = default(PdfObjectType?);
			}
			else
			{
				pdfObjectType = new PdfObjectType?(pdfObject.GetObjectType());
			}
			if (pdfObjectType.HasValue)
			{
				switch (pdfObjectType.GetValueOrDefault())
				{
					case PdfObjectType.Name:
					case PdfObjectType.String:
						return Destination.FromNamed(pdfObject, (PdfDocument2)this.pdfDictionary.DocumentDictionary?.Owner);
					case PdfObjectType.Array:
						return Destination.FromArray((PdfArray)pdfObject);
				}
			}
			return null;
		}
		set
		{
			if (value != null)
			{
				// Setting a destination clears the action, so the two are never both written by
				// this setter; setting null removes only the destination.
				this.pdfDictionary.SetInheritableValue(DestinationKey, value.Value.Clone(true));
				this.pdfDictionary.SetInheritableValue(ActionKey, null);
			}
			else
			{
				this.pdfDictionary.SetInheritableValue(DestinationKey, null);
			}
		}
	}
	public string FieldValue
	{
		get
		{
			// Reads the same entry as Appearance, but as text: a Name returns its ToString and a
			// String is decoded with the UTF-16 reader.
			var pdfObject = this.pdfDictionary.GetInheritableValue(DestinationKey);
			System.Nullable<PdfObjectType> pdfObjectType;
			if (pdfObject == null)
			{
				pdfObjectType = default(System.Nullable<PdfObjectType>);
			}
			else
			{
				pdfObjectType = new System.Nullable<PdfObjectType>(pdfObject.GetObjectType());
			}
			if (pdfObjectType.HasValue)
			{
				switch (pdfObjectType.GetValueOrDefault())
				{
					case PdfObjectType.Name: return pdfObject.ToString();
					case PdfObjectType.String: return ((ByteSequence)pdfObject).ToEncodedString(ByteReaderFactory.GetUtf16());
				}
			}
			return null;
		}
		set
		{
			if (value != null)
			{
				// Stores the text as a literal string in UTF-16 and clears the action, as the
				// Appearance setter does.
				this.pdfDictionary.SetInheritableValue(DestinationKey, ByteSequence.ParseWithEncoding(value, ByteReaderFactory.GetUtf16(), StringEncodingKind.Literal));
				this.pdfDictionary.SetInheritableValue(ActionKey, null);
			}
			else
			{
				this.pdfDictionary.SetInheritableValue(DestinationKey, null);
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public BorderBuilder GetSettings()
	{
		if (this.settings == null)
		{
			this.settings = new BorderBuilder(this);
		}
		return this.settings;
	}
	public bool IsNegated()
	{
		// A negative child count marks the negated state; a count of zero is never negated.
		return this.GetChildFields().GetCount() < 0;
	}
	public void SetNegated(bool value)
	{
		int count = this.GetChildFields().GetCount();
		// Zero has no sign, so nothing changes for a field with no children. Otherwise the sign
		// flips only when it disagrees with value: count 3 with value true becomes -3, and the
		// parent list is adjusted by -3.
		if (count != 0 && count < 0 != value)
		{
			this.GetChildFields().SetCount(count = -count);
			this.ParentNode?.AdjustCount(count);
		}
	}
	public ColorValue4? GetBackgroundColor()
	{
		ColorValue4? color = ColorValue4.FromComponents(this.GetColorArray());
		// Returns null unless the stored array decodes to a color in DeviceRGB.
		if (!color.HasValue || color.Value.GetColorSpace().GetKind() != ColorSpaceKind.DeviceRGB)
		{
			return default(ColorValue4?);
		}
		return color;
	}
	public void SetBackgroundColor(ColorValue4? value)
	{
		if (value.HasValue)
		{
			ColorValue4 color = value.GetValueOrDefault();
			if (color.GetColorSpace().GetKind() != ColorSpaceKind.DeviceRGB)
			{
				// Only DeviceRGB colors are accepted; other color spaces throw ArgumentException
				// and null removes the entry.
				throw new ArgumentException(ErrorFactory.FormatTypePair(color.GetColorSpace().GetKind(), ColorSpaceKind.DeviceRGB));
			}
			this.SetColorArray(color.ToArray());
			return;
		}
		this.SetColorArray(null);
	}
	public bool IsReadOnly3()
	{
		// Bit 1 of the flag mask marks read-only and bit 2 marks required.
		return this.HasFlag(1);
	}
	public void SetReadOnly(bool value)
	{
		this.SetFlag(1, value);
	}
	public bool IsRequired()
	{
		return this.HasFlag(2);
	}
	public void SetRequired(bool value)
	{
		this.SetFlag(2, value);
	}
	private PdfArray GetColorArray()
	{
		return (PdfArray)ArrayAccessor.GetArray(this.pdfDictionary, ColorKey);
	}
	private void SetColorArray(PdfArray components)
	{
		// Three zero components, as in [0 0 0], count as no color and remove the entry. A non-null
		// array must have at least three items because indexes 0 to 2 are read.
		if (components != null && CachedNumber.Zero.Equals((object)components[0]) && CachedNumber.Zero.Equals((object)components[1]) && CachedNumber.Zero.Equals((object)components[2]))
		{
			components = null;
		}
		this.pdfDictionary.SetInheritableValue(ColorKey, components?.Clone(true));
	}
	private void SetFlags(CachedNumber flags)
	{
		// A zero or null mask removes the entry instead of storing 0.
		this.pdfDictionary.SetInheritableValue(FlagsKey, flags == null || flags.GetInt32() == 0 ? null : flags);
	}
	private bool HasFlag(int flag)
	{
		return ((this.GetFlags()?.GetInt32() ?? 0) & flag) != 0;
	}
	private void SetFlag(int flag, bool value)
	{
		int flags = this.GetFlags()?.GetInt32() ?? 0;
		// Sets or clears one bit and keeps the others: flags 3 with bit 1 cleared gives 3 & ~1 =
		// 2, and flags 1 with bit 2 set gives 3.
		this.SetFlags(CachedNumber.FromInt32(value ? flags | flag : flags & ~flag));
	}
	PdfDictionary IDictionaryHolder.GetDictionary()
	{
		// The holder interface exposes the action entry as a dictionary.
		return (PdfDictionary)this.pdfDictionary.GetInheritableValue(ActionKey);
	}
	void IDictionaryHolder.SetDictionary(PdfDictionary dictionary)
	{
		// Stores a clone of the dictionary; a non-null action clears the destination, which keeps
		// the two exclusive.
		this.pdfDictionary.SetInheritableValue(ActionKey, dictionary?.Clone(false));
		if (dictionary != null)
		{
			this.pdfDictionary.SetInheritableValue(DestinationKey, null);
		}
	}
	public Destination CreateAppearance(PdfPage page, Zoom zoom, double?[] values)
	{
		var destination = Destination.Create();
		destination.Page = page;
		destination.SetZoom(zoom, values);
		// Assigned through the Appearance setter, so any existing action is cleared.
		this.Appearance = destination;
		return destination;
	}
	public override string ToString()
	{
		return this.GetTextDefinition();
	}
	internal FormField Duplicate(CloneOptions2 options)
	{
		// Copies the name, links, color and flags into a fresh field, then copies the children
		// recursively.
		var copy = CreateNew();
		copy.SetTextDefinition(this.GetTextDefinition());
		HyperlinkExtensions.CopyHyperlinks(copy, this, options, false);
		copy.SetColorArray(this.GetColorArray());
		copy.SetFlags(this.GetFlags());
		if (this.HasChildren())
		{
			foreach (FormField child in this.GetChildFields())
			{
				copy.GetChildFields().Add(child.Duplicate(options));
			}
			// Negation is applied after the children are added because SetNegated does nothing
			// while the count is zero.
			copy.SetNegated(this.IsNegated());
		}
		return copy;
	}
	Operand ILinkHolder.GetFirstPage()
	{
		// These members read and write the destination and action entries directly, without
		// clearing the other entry as the public setters do.
		return this.pdfDictionary.GetInheritableValue(DestinationKey);
	}
	void ILinkHolder.SetFirstPage(Operand value)
	{
		this.pdfDictionary.SetInheritableValue(DestinationKey, value);
	}
	Operand ILinkHolder.GetEvenPage()
	{
		return this.pdfDictionary.GetInheritableValue(ActionKey);
	}
	void ILinkHolder.SetEvenPage(Operand value)
	{
		this.pdfDictionary.SetInheritableValue(ActionKey, value);
	}
}
/// <summary>
/// Stores an int table of the given size together with a width value; Values is sized from the
/// constructor argument.
/// </summary>
internal abstract class CurveBase : ElementBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	protected internal int Width;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public int[] Values;
	protected internal CurveBase(int size, int filler) : base(default, size)
	{
		Values = new int[size];
		Width = filler;
	}
	protected internal CurveBase(BorderSide side, int size, int filler) : base(side, size)
	{
		Width = filler;
		Values = new int[size];
	}
	public override string ToString()
	{
		var builder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865170324));
		builder.Append(ResourceStrings.GetString(-1865169974) + Width.ToString());
		builder.Append(ResourceStrings.GetString(-1865170370) + Count.ToString());
		return builder.Append(']').ToString();
	}
	public virtual string FormatValues()
	{
		var builder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865170362) + ElementBase.LineBreak);
		builder.Append(ResourceStrings.GetString(-1865170426) + Width.ToString() + ElementBase.LineBreak);
		var i = 0;
		// Writes full rows of ten values, each prefixed with its start index, then one row for the
		// remainder. With Count 23 the rows start at 0, 10 and 20, and the last row holds 3
		// values.
		for (; i < Count / 10; i++)
		{
			builder.Append(ResourceStrings.GetString(-1865170318) + (10 * i).ToString() + ResourceStrings.GetString(-1865170329));
			var j = 0;
			for (; j < 10; j++)
			{
				builder.Append(Values[10 * i + j].ToString() + ResourceStrings.GetString(-1865220374));
			}
			builder.Append(ElementBase.LineBreak);
		}
		builder.Append(ResourceStrings.GetString(-1865170318) + (10 * i).ToString() + ResourceStrings.GetString(-1865170329));
		var k = 0;
		for (; k < Count % 10; k++)
		{
			builder.Append(Values[10 * i + k].ToString() + ResourceStrings.GetString(-1865220374));
		}
		builder.Append(ElementBase.LineBreak + ElementBase.LineBreak);
		return builder.ToString();
	}
	public static CurveBase Create(BorderSide library, int size, int filler)
	{
		// Kind 1 selects DenseIntArray; any other kind gives SampledCurveTable.
		if (library.Kind == 1)
		{
			return new DenseIntArray(library, size, filler);
		}
		return new SampledCurveTable(library, size, filler);
	}
	public int GetValue(int index)
	{
		return Values[index];
	}
}
/// <summary>
/// Keeps sector sizes, allocation tables, chain starts and counts for a sector-based container
/// file, plus rounding helpers.
/// </summary>
internal class CompoundFile
{
	protected int SectorSize;
	protected int MiniSectorSize;
	protected int MiniStreamCutoff;
	protected System.Collections.ArrayList Fat;
	protected int FatSectorCount;
	protected int FatStart;
	protected System.Collections.ArrayList MiniFat;
	protected System.IO.MemoryStream MiniStream;
	protected int MiniFatStart;
	protected int MiniFatSectorCount;
	protected int DirectoryStart;
	protected int DirectorySectorCount;
	protected int DifatStart;
	protected int DifatSectorCount;
	protected int SectorCount;
	protected static readonly byte[] Signature = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };
	/// <summary>
	/// Integer division rounded up: 1000 bytes in 512-byte sectors gives (1000 + 511) / 512 = 2.
	/// The divisor must be positive, and values near int.MaxValue overflow.
	/// </summary>
	public static int DivideRoundUp(int lengthInBytes, int lengthInSectors)
	{
		return (lengthInBytes + lengthInSectors - 1) / lengthInSectors;
	}
	/// <summary>
	/// Bytes needed to reach the next sector boundary: 1000 with 512 gives 2 * 512 - 1000 = 24, and
	/// an offset already on a boundary gives 0.
	/// </summary>
	public static int PaddingFor(int offsetInBytes, int lengthInSectors)
	{
		return CompoundFile.DivideRoundUp(offsetInBytes, lengthInSectors) * lengthInSectors - offsetInBytes;
	}
	protected sealed class DirectoryEntry
	{
		public StorageItem2 Item;
		public int Left;
		public int Right;
		public int Child;
	}
	protected enum EntryKind : byte
	{
		Empty = 0,
		UserStorage = 1,
		UserStream = 2,
		LockBytes = 3,
		Property = 4,
		RootStorage = 5,
	}
	protected enum SectorKind : int
	{
		/// <summary>
		/// Negative values mark special sectors in a chain, so they never collide with sector
		/// indexes, which are zero or greater.
		/// </summary>
		Free = -1,
		EndOfChain = -2,
		SAT = -3,
		MSAT = -4,
	}
	protected enum NodeColor : byte
	{
		Red = 0,
		Black = 1,
	}
}
