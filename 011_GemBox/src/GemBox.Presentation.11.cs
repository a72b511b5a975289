/*
 * Four unrelated types and one empty region. OutlineItem wraps a PDF outline dictionary held in
 * its node field; every accessor reads or writes entries of that dictionary, and the wrapper and
 * dictionary are linked both ways through cfcv, so a parent dictionary can be mapped back to its
 * owner. EllipseRecord holds the four edge coordinates of an ellipse record and reads and writes
 * them as 16-bit values. FieldMappingAttribute pairs a name with a FontSet descriptor and compares
 * by both. GraphicsStateExtensions2 forwards a line width to CacheBase.WithOptions, and
 * EncodingTable loads a two-level range table from a binary reader and slices it by table id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;

#region Pdf/_Catalog/Outlines/OutlineItem.cs
/// <summary>
/// A node in the document's outline hierarchy that represents a destination or action that can be invoked from the outline item.
/// </summary>
internal sealed partial class OutlineItem : ObjectBase, IActionHolder, IDocumentAnnotations
{

	#region Static members

	//- Title --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName TitleKey = new VersionedName(StringTable.bvwc(-1060958530), PdfObjectType.String, 376, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));

	//- Parent --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ParentKey = new VersionedName(StringTable.bvwc(-1061105040), PdfObjectType.Dictionary, 376, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default(ReferenceFlags?));

	//- First --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName FirstKey = new VersionedName(StringTable.bvwc(-1061112499), PdfObjectType.Dictionary, 376, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default(ReferenceFlags?));

	//- Last --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName LastKey = new VersionedName(StringTable.bvwc(-1060961875), PdfObjectType.Dictionary, 376, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default(ReferenceFlags?));

	//- Dest --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName DestKey = new VersionedName(StringTable.bvwc(-1060955245), PdfObjectType.Name | PdfObjectType.String | PdfObjectType.Array, 377, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

	//- Action --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ActionKey = new VersionedName(StringTable.bvwc(-1060730338), PdfObjectType.Dictionary, 377, PdfVersion.PDF_1_1, ReferenceFlags.Optional, default(ReferenceFlags?));

	//- Color --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ColorKey = new VersionedName(StringTable.bvwc(-1060730346), PdfObjectType.Array, 377, PdfVersion.PDF_1_4, ReferenceFlags.Optional, default(ReferenceFlags?));

	//- Flags --------------------------------------------------

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName FlagsKey = new VersionedName(StringTable.bvwc(-1060730242), PdfObjectType.Number, 377, PdfVersion.PDF_1_4, ReferenceFlags.Optional, default(ReferenceFlags?));

	static OutlineItem()
	{
		// Registers with ObjectSource.tnn a factory that wraps a dictionary in a new OutlineItem,
		// so the wrapper is created whenever such a dictionary is resolved.
		ObjectSource.tnn(PdfObjectFactory.ForDictionary<OutlineItem>(dictionary => new OutlineItem(dictionary)));
	}

	#endregion


	#region Private fields

	/// <summary>
	/// The single backing store: title, links, destination, action, color and flags are all entries
	/// of this dictionary.
	/// </summary>
	private readonly PdfDictionary node;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfItemList items;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ContentList entries;

	#endregion


	#region Constructors

	private OutlineItem(PdfDictionary node)
	{
		this.node = node;
		// The back-link lets Parent turn a parent dictionary into its owning object.
		this.node.cfcv = this;
	}

	#endregion


	#region (Public) Properties

	internal override ObjectSource Source
	{
		get { return node; }
	}

	internal override PdfDictionary GetNode()
	{
		return node;
	}

	#endregion


	#region (Internal) Methods

	internal PdfDictionary GetParentDictionary()
	{
		// The cast lets a missing entry through as null, which Parent reports as having no parent.
		return (PdfDictionary)node.biky(ParentKey);
	}

	#endregion


	#region (Public) Methods

	public PdfItemList Parent
	{
		get
		{
			var parent = GetParentDictionary();
			if (parent == null)
				return null;

			// The owner decides the result: a PdfItemList is returned as is, while an OutlineItem
			// yields its child list. Any other owner, including none, throws
			// InvalidOperationException.
			IContentPackage owner = parent.cfcv;

			PdfItemList hierarchy;
			if ((hierarchy = owner as PdfItemList) != null)
				return hierarchy;

			OutlineItem item;
			if ((item = owner as OutlineItem) != null)
				return item.Children();

			throw new InvalidOperationException();
		}
	}

	public OutlineItem ParentItem
	{
		// Null when the item has no parent; otherwise the ArrayObject of the parent list.
		get { return Parent?.ArrayObject; }
	}

	#endregion

	#region Factory methods

	internal static OutlineItem CreateItem()
	{
		// Starts from a new dictionary from PdfDictionary.bika, then runs
		// __n7b348275aa4a546d96ca70fa before handing the item out.
		var item = new OutlineItem(PdfDictionary.bika());
		item.__n7b348275aa4a546d96ca70fa();
		return item;
	}

	#endregion


	#region (Private) Methods

	private bool HasChildren()
	{
		// True only when this node has a first-child entry, which decides whether CopyItem walks
		// the children.
		return PdfItemList.HasFirstEntry(node);
	}

	#endregion

	public PdfItemList Children()
	{
		if (items == null)
		{
			// The list is built over this same node, so child links and counts live in this item's
			// dictionary.
			items = new PdfItemList(node);
		}
		return items;
	}


	//- Title --------------------------------------------------

	public string GetTitle()
	{
		// TitleKey is declared Required, so the entry is expected; if it is absent, ToString is
		// called on null and throws.
		return ((PdfString)node.biky(TitleKey)).ToString();
	}

	public void SetTitle(string value)
	{
		Guard2.NotNull(value, StringTable.bvwc(-1060739002));
		// The guard runs first, so a null title leaves the existing entry unchanged.
		node.bikz(TitleKey, PdfString.brfa(value));
	}

	//- First --------------------------------------------------

	internal OutlineItem FirstChild
	{
		set
		{
			// Passing null stores null for the entry instead of a node.
			node.bikz(FirstKey, value != null ? value.GetNode() : null);
		}
	}

	//- Last --------------------------------------------------

	internal OutlineItem LastChild
	{
		set
		{
			node.bikz(LastKey, value != null ? value.GetNode() : null);
		}
	}

	//- Destination --------------------------------------------------

	public ExplicitDestination Destination
	{
		get
		{
			var destination = node.biky(DestKey);
			// The value kind picks the branch; absence and any other kind fall through to null.
			var destinationType = destination != null ? destination.__nf4a2788f9aeacdc340dc7741() : (ValueKind?)null;
			if (destinationType.HasValue)
				switch (destinationType.GetValueOrDefault())
				{
					case ValueKind.Name:
					case ValueKind.String:
						// Name and string values are named destinations, resolved through the
						// owning PdfDocument. If cftp is null, a null document is passed.
						return ExplicitDestination.Lookup(destination, (PdfDocument)node.cftp?.cfcv);
					case ValueKind.Array:
						// An array is an explicit destination and is wrapped directly.
						return ExplicitDestination.Wrap((PdfArray)destination);
				}
			return null;
		}
		set
		{
			if (value != null)
			{
				node.bikz(DestKey, value.Underlying.blgy(true));
				// Dest and Action exclude each other: setting one clears the other, and the
				// IActionHolder setter does the reverse. Setting null clears only Dest.
				node.bikz(ActionKey, null);
			}
			else
			{
				node.bikz(DestKey, null);
			}
		}
	}

	//- DestinationName --------------------------------------------------

	public string DestinationName
	{
		get
		{
			var destination = node.biky(DestKey);
			var destinationType = destination != null ? destination.__nf4a2788f9aeacdc340dc7741() : (ValueKind?)null;
			if (destinationType.HasValue)
				switch (destinationType.GetValueOrDefault())
				{
					case ValueKind.Name:
						// A name destination is returned as its text.
						return destination.ToString();
					case ValueKind.String:
						// A string destination is decoded with the encoding from
						// EncodingBase.bdxs. An array destination has no name, so it gives null.
						return ((PdfString)destination).brfl(EncodingBase.bdxs());
				}
			return null;
		}
		set
		{
			if (value != null)
			{
				// The name is stored as a literal string in the same encoding the getter decodes
				// with, so it round-trips.
				node.bikz(DestKey, PdfString.brfa(value, (CodecKind)EncodingBase.bdxs(), StringEncoding.Literal));
				node.bikz(ActionKey, null);
			}
			else
			{
				node.bikz(DestKey, null);
			}
		}
	}

	public ContentList GetEntries()
	{
		if (entries == null)
		{
			entries = new ContentList(this);
		}
		return entries;
	}

	public bool IsOpen()
	{
		// Open when the count from bpai is negative. A zero count, as on an item without counted
		// children, reads as closed.
		return Children().bpai() < 0;
	}

	public void SetOpen(bool value)
	{
		int openCount = Children().bpai();
		// Only a nonzero count whose sign disagrees with the wanted state is flipped. For example,
		// count 3 with value true becomes -3, and -3 is then added to the parent's count. Count -3
		// with value true is left alone.
		if (openCount != 0 && ((openCount < 0) != value))
		{
			Children().SetCountValue(openCount = -openCount);
			// openCount now holds the new value, so the parent is adjusted by it.
			Parent?.AdjustCount(openCount);
		}
	}

	//- Color --------------------------------------------------

	public ColorSpecification2? GetColor()
	{
		var result = ColorSpecification2.mkr(GetColorArray());
		// Colors are accepted only in DeviceRGB; another space is reported as no color.
		if (!result.HasValue || result.Value.mkj().__nf1bb400a64991874c8ace127() != ColorSpaceKind.DeviceRGB)
			return null;
		return result;
	}

	public void SetColor(ColorSpecification2? value)
	{
		if (value.HasValue)
		{
			var color = value.GetValueOrDefault();
			// A non-RGB color throws ArgumentException naming the actual and the expected space;
			// nothing is stored.
			if (color.mkj().__nf1bb400a64991874c8ace127() != ColorSpaceKind.DeviceRGB)
				throw new ArgumentException(MessageFormatter.FormatTypePair(color.mkj().__nf1bb400a64991874c8ace127(), ColorSpaceKind.DeviceRGB));
			SetColorArray(color.mks());
		}
		else
		{
			SetColorArray(null);
		}
	}

	//- Italic --------------------------------------------------

	public bool IsItalic()
	{
		// Bit 1 of the flags entry is italic and bit 2 is bold, so both can be set at once (value
		// 3).
		return GetFlag(1);
	}

	public void SetItalic(bool value)
	{
		SetFlag(1, value);
	}

	//- Bold --------------------------------------------------

	public bool IsBold()
	{
		return GetFlag(2);
	}

	public void SetBold(bool value)
	{
		SetFlag(2, value);
	}

	private PdfArray GetColorArray()
	{
		// Read through ValueTypeNames.GetElement, not directly through biky as the other entries
		// are.
		return (PdfArray)ValueTypeNames.GetElement(node, ColorKey);
	}

	private void SetColorArray(PdfArray value)
	{
		// Reads elements 0 to 2, so a non-null array needs at least three. When all three equal
		// PdfInteger.bqgb, the entry is dropped instead of stored.
		if (value != null && PdfInteger.bqgb.Equals(value[0]) && PdfInteger.bqgb.Equals(value[1]) && PdfInteger.bqgb.Equals(value[2]))
			value = null;
		node.bikz(ColorKey, value?.blgy(true));
	}

	private void SetFlags(PdfInteger value)
	{
		// A zero or null value removes the entry rather than storing 0.
		node.bikz(FlagsKey, value == null || value.bqgd() == 0 ? null : value);
	}

	private bool GetFlag(int mask)
	{
		// The current flags come from afjf; a missing entry counts as 0, so every bit reads false.
		return ((afjf()?.bqgd() ?? 0) & mask) != 0;
	}

	private void SetFlag(int mask, bool value)
	{
		int flags = afjf()?.bqgd() ?? 0;
		// For example, flags 3 with SetFlag(1, false) gives 3 & ~1 = 2. Then SetFlag(2, false)
		// gives 0, and SetFlags drops the entry.
		SetFlags(PdfInteger.bqgf(value ? flags | mask : flags & ~mask));
	}


	#region IActionHolder Members

	PdfDictionary IActionHolder.__nd3ac3842991fe634cf847f85()
	{
		// The action dictionary, or null when the entry is absent or not a dictionary.
		return (PdfDictionary)node.biky(ActionKey);
	}

	void IActionHolder.__n3e2d3a82e51f3c569c307d11(PdfDictionary value)
	{
		// A non-null action clears Dest so the item keeps only one target. A null action clears
		// Action but leaves Dest.
		node.bikz(ActionKey, value?.blgy(false));
		if (value != null)
			node.bikz(DestKey, null);
	}

	#endregion
	#region (Public) Methods

	public ExplicitDestination CreateDestination(ImageContext page, PdfDestinationFit fit, double?[] values)
	{
		// The new destination gets its page and view before it is assigned. The Destination setter
		// then clears any Action entry.
		var result = ExplicitDestination.CreateNew();
		result.Page = page;
		result.SetView(fit, values);

		Destination = result;

		return result;
	}

	#endregion


	#region (Object) Methods

	public override string ToString()
	{
		// Shares GetTitle's reliance on the Title entry being present.
		return GetTitle();
	}

	#endregion

	#region (Internal) Methods

	internal OutlineItem CopyItem(AttachMode mode)
	{
		// Builds a deep copy. Title, destinations, color, flags and children are copied in turn,
		// and destinations go through DestinationRemapper with the given mode.
		var clone = CreateItem();

		clone.SetTitle(GetTitle());

		DestinationRemapper.RemapDestinations(clone, this, mode, false);

		// The private setters apply the same rules as on input: an all-bqgb color and zero flags
		// are not stored.
		clone.SetColorArray(GetColorArray());
		clone.SetFlags(afjf());

		if (HasChildren())
		{
			using (PdfItemList.NodeEnumerator enumerator = Children().GetNodeEnumerator())
			{
				while (enumerator.MoveNext())
				{
					OutlineItem subItem = enumerator.Current;
					// Recursion copies each subtree with the same mode and appends it to the
					// clone's child list.
					clone.Children().Add(subItem.CopyItem(mode));
				}
			}

			// SetOpen acts only on a nonzero count, so it runs after the children are added.
			clone.SetOpen(IsOpen());
		}

		return clone;
	}

	#endregion
	#region IDocumentAnnotations members

	PdfValue IDocumentAnnotations.GetLeadingItems()
	{
		// Raw access to Dest for IDocumentAnnotations. Unlike the public setters, these accessors
		// do not clear the opposite entry.
		return node.biky(DestKey);
	}

	void IDocumentAnnotations.SetLeadingItems(PdfValue value)
	{
		node.bikz(DestKey, value);
	}

	PdfValue IDocumentAnnotations.GetTrailingItems()
	{
		return node.biky(ActionKey);
	}

	void IDocumentAnnotations.SetTrailingItems(PdfValue value)
	{
		// Raw write to Action for IDocumentAnnotations, without clearing Dest.
		node.bikz(ActionKey, value);
	}

	#endregion
}
#endregion

#region Office/OfficeParser/ParsingContext/Objects/ObjectsSlide/SlideElements/Ellipse.cs
/// <summary>
/// The attribute ties this class to META_ELLIPSE records with the stated Size.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_ELLIPSE, Size = 7u)]
internal sealed class EllipseRecord : WmfRecordBase
{
	#region Private fields

	/// <summary>
	/// The four edges are stored as 16-bit values, so anything set through SetBounds is cast to
	/// short.
	/// </summary>
	private short bottomRect;
	private short rightRect;
	private short topRect;
	private short leftRect;

	#endregion

	#region (Public) Properties

	public short GetBottom() { return bottomRect; }
	public void SetBottom(short value) { bottomRect = value; }
	public short GetRight() { return rightRect; }
	public void SetRight(short value) { rightRect = value; }
	public short GetTop() { return topRect; }
	public void SetTop(short value) { topRect = value; }
	public short GetLeft() { return leftRect; }
	public void SetLeft(short value) { leftRect = value; }

	#endregion

	public void SetFromCenterAndRadius(Vector2 center, Vector2 radius)
	{
		// Top-left is center minus radius, and the size is twice the radius. For center (10,20)
		// and radius (3,4) this gives left 7, top 16, width 6 and height 8.
		SetBounds(new Bounds3(
			new Vector2(center.X - radius.X, center.Y - radius.Y),
			new PageSize(radius.X + radius.X, radius.Y + radius.Y)));
	}

	public void SetBounds(Bounds3 value)
	{
		// Each edge from the Bounds3 is cast to short before it is stored.
		SetTop((short)value.cald());
		SetLeft((short)value.calc());
		SetBottom((short)value.calf());
		SetRight((short)value.cale());
	}

	public Bounds3 GetBounds()
	{
		// Width and height come back as edge differences: left 7 and right 13 give width 6.
		return new Bounds3(
			GetLeft(),
			GetTop(),
			GetRight() - GetLeft(),
			GetBottom() - GetTop());
	}

	#region (Public) Methods

	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		// The read order (bottom, right, top, left) must match the write order below for a record
		// to round-trip.
		SetBottom(reader.ReadInt16());
		SetRight(reader.ReadInt16());
		SetTop(reader.ReadInt16());
		SetLeft(reader.ReadInt16());
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		// The base writes first, so the four fields follow whatever the base emits.
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write(GetBottom());
		writer.Write(GetRight());
		writer.Write(GetTop());
		writer.Write(GetLeft());
	}

	protected override void AppendText(StringBuilder sb)
	{
		base.AppendText(sb);
		// One line per edge, in stored order, after the base text.
		sb.AppendLine(StringTable.bvwc(-1060896023) + GetBottom().ToString());
		sb.AppendLine(StringTable.bvwc(-1060896012) + GetRight().ToString());
		sb.AppendLine(StringTable.bvwc(-1060896058) + GetTop().ToString());
		sb.AppendLine(StringTable.bvwc(-1060896042) + GetLeft().ToString());
	}

	#endregion
}
#endregion

#region Drawing/Text/TextFontFamily.cs
#endregion

#region Office/FileFormat/Etc/PptFontCollection.cs
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class FieldMappingAttribute : Attribute, IEquatable<FieldMappingAttribute>
{
	#region Private fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly FontSet descriptor;

	#endregion


	#region Constructors

	/// <summary>
	/// Builds the descriptor from the four strings and passes null as its last argument.
	/// </summary>
	public FieldMappingAttribute(string name, string xSequencePath, string xUsageCondition, string xDefaultValue, string xConstValues)
		: this(name, new FontSet(xSequencePath, xUsageCondition, xDefaultValue, xConstValues, null))
	{
	}

	public FieldMappingAttribute(string name, FontSet descriptor)
	{
		this.name = name;
		this.descriptor = descriptor;
	}

	#endregion

	#region (Public) Methods

	public string GetName() { return name; }
	public FontSet GetDescriptor() { return descriptor; }

	#endregion

	#region (Public) Methods

	public override bool Equals(object obj)
	{
		var attr = obj as FieldMappingAttribute;
		return attr != null && Equals(attr);
	}

	public bool Equals(FieldMappingAttribute other)
	{
		// Equal when the names match and the descriptors compare equal with ==.
		return ReferenceEquals(this, other) || other != null && GetName() == other.GetName() && GetDescriptor() == other.GetDescriptor();
	}

	public override int GetHashCode()
	{
		// Combines the name hash, or zero, with the descriptor's hash, so a null descriptor throws
		// here.
		return HashCode.Combine(HashExtensions.GetReferenceHashOrZero(GetName()), GetDescriptor().GetHashCode());
	}

	#endregion
}
#endregion

#region Pdf/_shared/Etc/PdfShared.cs
internal static class GraphicsStateExtensions2
{
	//- SetLineWidth --------------------------------------------------

	public static CacheBase SetLineWidth(this CacheBase item, float width)
	{
		// Wraps the width in a dyb and hands it to WithOptions, returning that call's result.
		return item.WithOptions(new dyb(width));
	}

	public static CacheBase SetLineWidth(this CacheBase item, float width, BoxRect rect)
	{
		// Same as above, but the rect is also passed to WithOptions.
		return item.WithOptions(new dyb(width), rect);
	}
}
#endregion

#region Office/FileFormat/PptXml/PptXmlWriterAdditionalExt.cs
internal sealed class EncodingTable : ProtectedBase
{
	#region Private fields

	/// <summary>
	/// Each entry holds an id, a start index and a length into rangeTable.
	/// </summary>
	private readonly ThreeWordValue[] rangeTableIds;
	private readonly jeb[] rangeTable;

	#endregion

	#region Constructors

	public EncodingTable(ThreeWordValue[] rangeTableIds, jeb[] rangeTable)
	{
		this.rangeTableIds = rangeTableIds;
		this.rangeTable = rangeTable;
	}

	#endregion

	#region (Public) Methods

	/// <summary>
	/// Returns null when the archive has no such table. The reader is disposed after parsing.
	/// </summary>
	public static EncodingTable LoadTable(Archive archive)
	{
		BinaryStreamReader reader;
		if (!archive.TryGetTable(StringTable.bvwc(-1060724877), out reader))
			return null;
		using (reader)
			return LoadTable(reader);
	}

	#endregion

	#region Private methods

	internal Span<jeb> GetEntries(ushort tableId)
	{
		// Linear search that stops at the first matching id. The slice throws if start plus length
		// runs past rangeTable.
		foreach (var item in rangeTableIds)
		{
			if (item.GetFirst() == tableId)
				return this.rangeTable.AsSpan().Slice(item.GetSecond(), item.GetThird());
		}
		// An unknown id gives an empty span rather than null or an exception.
		return Span<jeb>.Empty;
	}

	public static EncodingTable LoadTable(BinaryStreamReader reader)
	{
		// The header is one skipped 16-bit value, the id count, two 32-bit offsets and the range
		// count, read in that order.
		reader.bkqc();
		ushort count = reader.bkqc();
		uint tableFileOffset = reader.bkql();
		uint tableFileOffset2 = reader.bkql();
		ushort num = reader.bkqc();

		// The id triples are read from the first offset, not from after the header.
		reader.bkpr(tableFileOffset, SeekOrigin.Begin);

		var rangeTableIds = new ThreeWordValue[count];
		var rangeTable = new jeb[num];

		for (int i = 0; i < count; i++)
		{
			ushort rangeMappingId = reader.bkqc();
			ushort rangeIndexStart = reader.bkqc();
			ushort rangeIndexLength = reader.bkqc();

			rangeTableIds[i] = new ThreeWordValue(rangeMappingId, rangeIndexStart, rangeIndexLength);
		}

		// The range pairs are read from the second offset; each pair is stored as end, then start.
		reader.bkpr(tableFileOffset2, SeekOrigin.Begin);

		for (int i = 0; i < num; i++)
		{
			ushort rangeEnd = reader.bkqc();
			ushort rangeStart = reader.bkqc();

			rangeTable[i] = new jeb(rangeEnd, rangeStart);
		}

		return new EncodingTable(rangeTableIds, rangeTable);
	}

	#endregion
}
#endregion
