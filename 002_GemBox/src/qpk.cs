/*
 * Holds three independent pieces of a font and PDF layer. MaxProfileTable2 reads a version and a
 * glyph count, plus thirteen 16-bit values when the version equals 65536. BuildTable writes the
 * same fields back in the same order, so the read and write sides must change together.
 * StrokeStyle2 is a value type that bundles the brush, width, transform, dash pattern and caps
 * used for stroking. ItemCollectionObject wraps a PDF dictionary held by a CollectionStorage,
 * exposes lazily created collections over its items and optional items entries, and clears the
 * storage's dictionary when the optional items are emptied while no items remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using floatP = System.Single;

/// <summary>
/// Font table whose fields are loaded by WriteData and serialized by BuildTable.
/// </summary>
internal sealed class MaxProfileTable2 : FontTable
{

    public MaxProfileTable2()
    {
    }

    /// <summary>
    /// Factory returning a blank table; every field stays zero until WriteData fills it.
    /// </summary>
    internal static FontTable Create()
    {
        return new MaxProfileTable2();
    }

    /// <summary>
    /// Constant tag that identifies this table type.
    /// </summary>
    public override uint GetTag()
    {
        return 1835104368U;
    }

    protected override bool IsRequired()
    {
        return true;
    }

    /// <summary>
    /// Reads in file order: a signed 32-bit version, the glyph count, then, only when the version
    /// equals 65536, the thirteen further 16-bit fields. With any other version those fields keep
    /// their previous values, which are zero for an instance from Create.
    /// </summary>
    internal override void WriteData(FieldReader reader, uint length)
    {
        version = reader.ReadInt32Alt();
        NumGlyphs = reader.ReadUInt16();
        if (version == 65536)
        {
            maxPoints = reader.ReadUInt16();
            maxContours = reader.ReadUInt16();
            maxCompositePoints = reader.ReadUInt16();
            maxCompositeContours = reader.ReadUInt16();
            maxZones = reader.ReadUInt16();
            maxTwilightPoints = reader.ReadUInt16();
            maxStorage = reader.ReadUInt16();
            maxFunctionDefs = reader.ReadUInt16();
            maxInstructionDefs = reader.ReadUInt16();
            maxStackElements = reader.ReadUInt16();
            maxSizeOfInstructions = reader.ReadUInt16();
            maxComponentElements = reader.ReadUInt16();
            maxComponentDepth = reader.ReadUInt16();
        }
    }

    /// <summary>
    /// Writes the fields in the order WriteData reads them, extending the writer's length before
    /// each block. Example: version 65536 gives 6 + 26 = 32 bytes, and any other version gives 6;
    /// that length is returned and the checksum is left null.
    /// </summary>
    internal override uint BuildTable(PackedWriter writer, out uint? checksum)
    {
        // 4 bytes for the version plus 2 bytes for the glyph count.
        writer.SetLength(6U);
        writer.WriteInt32Signed(version);
        writer.WriteUInt16(NumGlyphs);
        if (version == 65536)
        {
            // Thirteen 16-bit fields follow, so 13 × 2 = 26 more bytes.
            writer.SetLength(writer.GetLength() + 26U);
            writer.WriteUInt16(maxPoints);
            writer.WriteUInt16(maxContours);
            writer.WriteUInt16(maxCompositePoints);
            writer.WriteUInt16(maxCompositeContours);
            writer.WriteUInt16(maxZones);
            writer.WriteUInt16(maxTwilightPoints);
            writer.WriteUInt16(maxStorage);
            writer.WriteUInt16(maxFunctionDefs);
            writer.WriteUInt16(maxInstructionDefs);
            writer.WriteUInt16(maxStackElements);
            writer.WriteUInt16(maxSizeOfInstructions);
            writer.WriteUInt16(maxComponentElements);
            writer.WriteUInt16(maxComponentDepth);
        }
        checksum = default(uint?);
        return writer.GetLength();
    }

    /// <summary>
    /// The glyph set is not consulted here; the subset table is whatever CloneWithoutExtensions
    /// returns.
    /// </summary>
    internal override FontTable CreateSubset(ICollection<ushort> glyphs)
    {
        return CloneWithoutExtensions();
    }

    internal override void SubsetGlyphs(FontTable table, ICollection<ushort> glyphs)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    /// <summary>
    /// Glyph count, the only field visible outside the class; it is read and written for every
    /// version.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal UInt16 NumGlyphs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxPoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxContours;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxCompositePoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxCompositeContours;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxZones;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxTwilightPoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxStorage;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxFunctionDefs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxInstructionDefs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxStackElements;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxSizeOfInstructions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxComponentElements;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxComponentDepth;

}

/// <summary>
/// Stroke description as a struct. The dash offset and caps are copied with each struct copy, but
/// the dashes array is shared by reference between copies and with the caller that supplied it.
/// </summary>
internal struct StrokeStyle2
{

    /// <summary>
    /// Chains through the constructors with a black brush and no dash pattern.
    /// </summary>
    public StrokeStyle2(float width) : this(Brush2.Black, width)
    {
    }

    public StrokeStyle2(Brush2 brush, float width) : this(brush, width, null)
    {
    }

    /// <summary>
    /// Wraps the brush in a BrushWrapper so that it fits the Equatable brush field.
    /// </summary>
    public StrokeStyle2(Brush2 brush, float width, float[] dashes) : this(new BrushWrapper(brush), width, dashes)
    {
    }

    /// <summary>
    /// Main constructor. The dash offset starts at 0, the transform at identity, the start cap at
    /// Square and the end cap at Butt.
    /// </summary>
    public StrokeStyle2(Equatable brush, float width, float[] dashes)
    {
        this.dashOffset = 0f;
        this.transform = System.Numerics.Matrix3x2.Identity;
        Guard2.RequireLessThanOrEqual(width, 0f, ResourceStrings.ResolveString(1898438874));
        this.brush = brush;
        this.width = width;
        this.dashes = dashes;
        this.SetStartCap(LineJoin2.Square);
        this.SetEndCap(CapKind.Butt);
    }

    /// <summary>
    /// Works like the three-argument form, but the identity transform assigned first is replaced by
    /// the given one.
    /// </summary>
    public StrokeStyle2(Equatable brush, float width, System.Numerics.Matrix3x2 transform, float[] dashes)
    {
        this.dashOffset = 0f;
        this.transform = System.Numerics.Matrix3x2.Identity;
        Guard2.RequireLessThanOrEqual(width, 0f, ResourceStrings.ResolveString(1898438874));
        this.brush = brush;
        this.width = width;
        this.transform = transform;
        this.dashes = dashes;
        this.SetStartCap(LineJoin2.Square);
        this.SetEndCap(CapKind.Butt);
    }

    public readonly Equatable GetBrush()
    {
        return this.brush;
    }

    public readonly floatP GetWidth()
    {
        return this.width;
    }

    public readonly System.Numerics.Matrix3x2 GetTransform()
    {
        return this.transform;
    }

    public readonly float[] GetDashes()
    {
        return this.dashes;
    }

    public readonly floatP GetDashOffset()
    {
        return this.dashOffset;
    }

    /// <summary>
    /// The setters change only this struct instance. Calling them on a copy, such as a value
    /// returned from a method, leaves the original unchanged.
    /// </summary>
    public void SetDashOffset(floatP value)
    {
        this.dashOffset = value;
    }

    public readonly LineJoin2 GetStartCap()
    {
        return this.startCap;
    }

    public void SetStartCap(LineJoin2 value)
    {
        this.startCap = value;
    }

    public readonly CapKind GetEndCap()
    {
        return this.endCap;
    }

    public void SetEndCap(CapKind value)
    {
        this.endCap = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Equatable brush;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly floatP width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Matrix3x2 transform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] dashes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private floatP dashOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LineJoin2 startCap;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CapKind endCap;
}

internal sealed partial class ItemCollectionObject : PdfObject
{

    /// <summary>
    /// Keeps the storage and passes the storage's current dictionary to AssignOwner.
    /// </summary>
    internal ItemCollectionObject(CollectionStorage storage)
    {
        this.storage = storage;
        this.AssignOwner(storage.GetDictionary());
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override CollectionStorage Container
    {
        get
        {
            return this.storage;
        }
    }

    /// <summary>
    /// GetDictionary and Source ask the storage on every call, so they follow any dictionary the
    /// storage later holds.
    /// </summary>
    internal override PdfDictionary GetDictionary()
    {
        return storage.GetDictionary();
    }

    internal override PdfBasicCollection Source
    {
        get
        {
            return this.storage.GetDictionary();
        }
    }

    /// <summary>
    /// Gives a fresh dictionary an empty items array and an empty metadata dictionary; the optional
    /// items entry is not created here.
    /// </summary>
    internal override void Initialize()
    {
        PdfDictionary dictionary = this.GetDictionary();
        dictionary.SetEntry(itemsEntry, PdfArray.Create());
        dictionary.SetEntry(metadataEntry, PdfDictionary.Create());
    }

    /// <summary>
    /// Returns true only when the dictionary exists, has the items key, and that value is an array
    /// with at least one element. A null dictionary, a missing key, a non-array value or an empty
    /// array all give false.
    /// </summary>
    internal static bool HasEntries(PdfDictionary dictionary)
    {
        if (dictionary != null && dictionary.ContainsKey(itemsEntry.GetPdfName()))
        {
            PdfArray array = dictionary.GetEntry(itemsEntry) as PdfArray;
            if (array != null)
            {
                return array.Count > 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Built on the first call and reused afterwards; it is backed by this object's items entry.
    /// </summary>
    public PdfCollection<ItemGroup2> GetItems()
    {
        if (this.items == null)
        {
            this.items = new ArrayItemCollection(this, ObjectBackedArrayProperty.Create(this, itemsEntry));
        }
        return this.items;
    }

    /// <summary>
    /// Checks only for the metadata key in the owned dictionary; a null owned dictionary gives
    /// false.
    /// </summary>
    internal bool HasOptionalEntries()
    {
        PdfDictionary dictionary = this.GetOwnedDictionary();
        return dictionary != null && dictionary.ContainsKey(metadataEntry.GetPdfName());
    }

    /// <summary>
    /// Write-only. Null throws ArgumentNullException; otherwise the value's dictionary is stored
    /// under the metadata entry in writable form.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PdfCatalogEntry Metadata2
    {
        [param: DisallowNull]
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(ResourceStrings.ResolveString(1898135692));
            }
            this.SetDictionaryEntry(metadataEntry, value.GetDictionary().GetWritable());
        }
    }

    /// <summary>
    /// Same lazy, build-once pattern as GetItems, over the optional items entry.
    /// </summary>
    public PdfCollection<PdfCatalogEntry> GetOptionalItems()
    {
        if (this.optionalItems == null)
        {
            this.optionalItems = new OptionalItemCollection(this, ObjectBackedArrayProperty.Create(this, optionalItemsEntry));
        }
        return this.optionalItems;
    }

    /// <summary>
    /// Formats the item count, the metadata and the optional item count with a null format
    /// provider. Calling it builds both collections if they do not exist yet.
    /// </summary>
    public override string ToString()
    {
        return string.Format(null,
                             ResourceStrings.ResolveString(1898135687), this.GetItems().Count, this.Metadata2, this.GetOptionalItems().Count);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CollectionStorage storage;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ItemCollectionObject.OptionalItemCollection optionalItems;

    /// <summary>
    /// Collection over the optional items array. Elements are required dictionaries, and each entry
    /// is stored as its own dictionary.
    /// </summary>
    private sealed class OptionalItemCollection : PdfOptionalCollection<PdfCatalogEntry>
    {

        internal OptionalItemCollection(ItemCollectionObject owner, AnnotationHost host) : base(host, ItemDefinition)
        {
            this.owner = owner;
            this.host = host;
        }

        private protected override PdfBasicObject GetBasicObject(PdfCatalogEntry entry)
        {
            return entry.GetDictionary();
        }

        /// <summary>
        /// Rejects null items for both inserts and replacements; index and isReplace do not affect
        /// the check.
        /// </summary>
        private protected override void OnValidating2(int index, PdfCatalogEntry item, bool isReplace)
        {
            Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));
        }

        /// <summary>
        /// Runs when the optional list becomes empty. If the items list is empty as well, the
        /// storage's dictionary is set to null, which drops the whole object's backing data.
        /// </summary>
        private protected override void OnEmptied()
        {
            if (this.owner.GetItems().Count == 0)
            {
                this.owner.Container.SetDictionary(null);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ArrayElementInfo ItemDefinition = new ArrayElementInfo(PdfObjectType2.Dictionary, 236, PdfRequirement.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ItemCollectionObject owner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AnnotationHost host;
    }

    /// <summary>
    /// Items is a required array entry, metadata a required dictionary entry, and optional items an
    /// optional array entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor itemsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135666), PdfObjectType2.Array, 236, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor metadataEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417177), PdfObjectType2.Dictionary, 237, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor optionalItemsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135710), PdfObjectType2.Array, 237, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional);

}
