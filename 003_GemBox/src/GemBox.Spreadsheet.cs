/*
 * Holds helpers for spreadsheet pictures, image encoding and drawing. The main flow is in
 * RichPictureWriter: it turns a rich picture value into an index in the workbook's rich-value
 * list. Along the way it reuses or adds a matching structure, an image name or drawing entry, and
 * the keys of any web targets. It keeps its own maps of picture streams and targets, so one
 * instance should be used for the whole write. The other types cover a binary picture header with
 * a checksum, an encoder entry point, a record header, a shape drawn by replaying a recording, and
 * a filter for blank cells.
 */
#nullable disable
using System.Linq;

internal sealed class ImageEncoder2 : Encoder, IOptionalIndex
{
    /// <summary>
    /// Optional index handed to the encoder core through GetIndex; null when never set.
    /// </summary>
    private System.Nullable<int> index = default(System.Nullable<int>);
    /// <summary>
    /// A single optional setting that SetQuality writes and GetAnchor reads back.
    /// </summary>
    private System.Nullable<EncoderSetting> setting = default(System.Nullable<EncoderSetting>);

    public ImageEncoder2()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(System.Nullable<int> value)
    {
        index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<int> GetIndex()
    {
        return index;
    }

    public void SetQuality(System.Nullable<EncoderSetting> value)
    {
        setting = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<EncoderSetting> GetAnchor()
    {
        return setting;
    }

    /// <summary>
    /// Each call builds a new EncoderCore from this encoder. The index and setting in force at call
    /// time are the ones the run sees.
    /// </summary>
    public void Encode<TPixel>(ImageFrame<TPixel> frame, System.IO.Stream stream) where TPixel : unmanaged, IPixel<TPixel>
    {
        var core = new EncoderCore(this);
        EncoderRunner.Encode<TPixel>(core, frame, stream);
    }

    public System.Threading.Tasks.Task EncodeAsync<TPixel>(ImageFrame<TPixel> frame, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        var core = new EncoderCore(this);
        return EncoderRunner.EncodeAsync<TPixel>(core, frame, stream, cancellationToken);
    }

    /// <summary>
    /// Encodes raw frames of rows of bytes with the given size and layout. A default token is
    /// passed, so this run cannot be cancelled.
    /// </summary>
    public void EncodeFrames(System.Collections.Generic.IEnumerable<byte[][]> frames, int width, int height, PixelLayout layout, System.IO.Stream stream)
    {
        var core = new EncoderCore(this);
        core.EncodeFrames(frames, width, height, layout, stream, default(System.Threading.CancellationToken));
    }
}

/// <summary>
/// Fixed-type record whose body holds only the reserved value.
/// </summary>
internal sealed class ChunkHeader : KeyedRecord<ChunkHeader>
{
    /// <summary>
    /// The record type is pinned to 37 by an equality constraint and given to the base constructor.
    /// </summary>
    private static readonly Constraint<ushort>.EqualsConstraint RecordType = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 37);
    private static readonly Constraint<uint>.EqualsConstraint Reserved = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150832), 0u);

    public ChunkHeader() : base(RecordType)
    {
    }

    protected override void WriteBody(BinaryStringWriter writer)
    {
        // Only the reserved value (0) is written. The key is not part of the body.
        writer.Write(Reserved.GetValue());
    }

    public override ChunkHeader CloneChunk()
    {
        // The clone gets only the key; everything else comes from the parameterless constructor.
        var copy = new ChunkHeader();
        copy.SetKey(GetKey());
        return copy;
    }
}

internal sealed class RichPictureWriter
{
    private readonly RecordStores stores;
    /// <summary>
    /// Local picture streams keyed by generated image name. The same stream object with the same
    /// format is reused instead of added twice.
    /// </summary>
    private readonly System.Collections.Generic.IDictionary<string, System.ValueTuple<System.IO.MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>> pictureStreamsByName = new System.Collections.Generic.Dictionary<string, System.ValueTuple<System.IO.MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>>();
    /// <summary>
    /// Web picture streams keyed by the image key set on their drawing entry.
    /// </summary>
    private readonly System.Collections.Generic.IDictionary<string, System.ValueTuple<System.IO.MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>> pictureStreamsByKey = new System.Collections.Generic.Dictionary<string, System.ValueTuple<System.IO.MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>>();
    /// <summary>
    /// Target keys mapped to web addresses that are new to this writer. GetTargetKey searches this
    /// map first.
    /// </summary>
    private readonly System.Collections.Generic.IDictionary<string, string> pictureTargets = new System.Collections.Generic.Dictionary<string, string>();

    public RichPictureWriter(RecordStores stores)
    {
        // A null store set is replaced by an empty one, so later store lookups have an object to
        // work on.
        this.stores = (stores ?? new RecordStores());
    }

    public RecordStores GetWorkbook()
    {
        return stores;
    }

    public System.Collections.Generic.IDictionary<string, System.ValueTuple<System.IO.MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>> PictureStreamsByName
    {
        get
        {
            return pictureStreamsByName;
        }
    }

    public System.Collections.Generic.IDictionary<string, System.ValueTuple<System.IO.MemoryStream, GemBox.Spreadsheet.ExcelPictureFormat>> PictureStreamsByKey
    {
        get
        {
            return pictureStreamsByKey;
        }
    }

    public System.Collections.Generic.IDictionary<string, string> GetPictureTargets()
    {
        return pictureTargets;
    }

    /// <summary>
    /// Returns the index of the value in the secondary store's rich-value list, adding entries when
    /// needed. A value with a cached ParseState is looked up by position, and nothing new is added.
    /// Otherwise a picture with an address takes the web path, and one without takes the local
    /// path. Any other value type throws.
    /// </summary>
    public int GetPictureIndex(GemBox.Spreadsheet.RichData.RichValueBase value)
    {
        var state = value.GetCachedState() as ParseState;
        if (state != null)
        {
            return GetWorkbook().GetSecondaryStore().GetRichValues().IndexOf(state);
        }

        var picture = (object)value as GemBox.Spreadsheet.RichData.RichPictureValue;
        if (picture != null)
        {
            if (picture.GetAddress() != null)
            {
                return AddWebPicture(picture);
            }
            return AddLocalPicture(picture);
        }

        throw new System.InvalidOperationException(StringTable.GetLabel(-535064670));
    }

    /// <summary>
    /// Adds the image, then builds properties in a fixed order: image index, a constant, and alt
    /// text. A null alt text drops that property, so pictures with and without alt text map to
    /// different structures.
    /// </summary>
    private int AddLocalPicture(GemBox.Spreadsheet.RichData.RichPictureValue picture)
    {
        int imageIndex = AddLocalImage(picture.PictureStream, picture.PictureFormat);
        var properties = new System.Collections.Generic.List<RichPropertyEntry>()
        {
            new RichPropertyEntry(new NamePair(StringTable.GetLabel(-535065567), StringTable.GetLabel(-535599646)), imageIndex.ToString()),
            new RichPropertyEntry(new NamePair(StringTable.GetLabel(-535065533), StringTable.GetLabel(-535599646)), StringTable.GetLabel(-535651646)),
            new RichPropertyEntry(new NamePair(StringTable.GetLabel(-535437488), StringTable.GetLabel(-535622568)), picture.GetAltText())
        };
        string structureName = StringTable.GetLabel(-535065585);
        // The structure must be found or created before the rich value is added. The value stores
        // the structure index as its level.
        int structureIndex = GetStructureIndex(structureName, properties);
        return AddRichValue(structureIndex, properties);
    }

    /// <summary>
    /// Finds a structure with this name and the same ordered keys, or appends a new one and returns
    /// its index. Only properties with a non-null value count as keys. For example, a local picture
    /// without alt text yields two keys and so never matches a three-key structure of the same
    /// name.
    /// </summary>
    private int GetStructureIndex(string structureName, System.Collections.Generic.List<RichPropertyEntry> properties)
    {
        var keys = properties.Where(entry => entry.GetValue() != null).Select(entry => entry.GetKey()).ToList();

        for (int i = 0; i < GetWorkbook().GetPrimaryStore().GetStructures().Count; i++)
        {
            var existing = GetWorkbook().GetPrimaryStore().GetStructures()[i];
            if (existing.GetName() == structureName && KeysEqual(keys, existing.GetKeys()))
            {
                return i;
            }
        }

        var structure = new FilterItem();
        structure.SetName(structureName);
        structure.GetKeys().AddRange((System.Collections.Generic.IEnumerable<NamePair>)keys);
        GetWorkbook().GetPrimaryStore().GetStructures().Add(structure);
        return GetWorkbook().GetPrimaryStore().GetStructures().Count - 1;
    }

    /// <summary>
    /// Order matters: keys are compared position by position, on both key and value of each pair.
    /// The same pairs in a different order count as different.
    /// </summary>
    private static bool KeysEqual(System.Collections.Generic.IList<NamePair> first, System.Collections.Generic.IList<NamePair> second)
    {
        if (second.Count != first.Count)
        {
            return false;
        }

        for (int i = 0; i < first.Count; i++)
        {
            if (second[i].GetKey() != first[i].GetKey() || second[i].GetValue() != first[i].GetValue())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The name is appended to the image-name list on every call, even when an existing name is
    /// reused. The index returned is always the position of this new last item.
    /// </summary>
    private int AddLocalImage(System.IO.MemoryStream stream, GemBox.Spreadsheet.ExcelPictureFormat format)
    {
        string name = GetLocalImageName(stream, format);
        GetWorkbook().GetTertiaryStore().GetImageNames().Add(name);
        PictureStreamsByName[name] = (stream, format);
        return GetWorkbook().GetTertiaryStore().GetImageNames().Count - 1;
    }

    /// <summary>
    /// Reuse only happens for the very same stream object with the same format. Equal bytes in a
    /// different stream get a new name.
    /// </summary>
    private string GetLocalImageName(System.IO.MemoryStream stream, GemBox.Spreadsheet.ExcelPictureFormat format)
    {
        foreach (var pair in PictureStreamsByName)
        {
            StringHelper.Deconstruct(pair, out var name, out var entry);
            if ((object)entry.Item1 == (object)stream && entry.Item2 == format)
            {
                return name;
            }
        }

        // Counts up from 1 until the label plus number is free both in this writer's map and in
        // the store's name list. For example, with numbers 1 and 2 taken, the loop stops at 3.
        int index = 1;
        while (PictureStreamsByName.ContainsKey(FormatName()) || GetWorkbook().GetTertiaryStore().GetImageNames().Contains(FormatName()))
        {
            index++;
        }
        return FormatName();

        // Local function that reads the current index, so each loop test checks the newest
        // candidate.
        string FormatName()
        {
            return StringTable.GetLabel(-535460750) + index.ToString();
        }
    }

    /// <summary>
    /// Values are added only for non-null properties, in list order. This matches the key list that
    /// GetStructureIndex built from the same properties, so item i lines up with key i.
    /// </summary>
    private int AddRichValue(int structureIndex, System.Collections.Generic.List<RichPropertyEntry> properties)
    {
        var value = new ParseState();
        value.SetLevel(structureIndex);
        foreach (RichPropertyEntry entry in properties)
        {
            if (entry.GetValue() != null)
            {
                value.GetItems().Add(new TextValue(entry.GetValue()));
            }
        }
        GetWorkbook().GetSecondaryStore().GetRichValues().Add(value);
        return GetWorkbook().GetSecondaryStore().GetRichValues().Count - 1;
    }

    /// <summary>
    /// Web pictures add sizing, height and width after the first three properties. Any of these
    /// that is null is left out, as in the local path.
    /// </summary>
    private int AddWebPicture(GemBox.Spreadsheet.RichData.RichPictureValue picture)
    {
        int imageIndex = AddWebImage(picture);
        var properties = new System.Collections.Generic.List<RichPropertyEntry>()
        {
            new RichPropertyEntry(new NamePair(StringTable.GetLabel(-535064636), StringTable.GetLabel(-535599646)), imageIndex.ToString()),
            new RichPropertyEntry(new NamePair(StringTable.GetLabel(-535437488), StringTable.GetLabel(-535622568)), picture.GetAltText()),
            new RichPropertyEntry(new NamePair(StringTable.GetLabel(-535065533), StringTable.GetLabel(-535599646)), StringTable.GetLabel(-535651646))
        };

        NamePair sizingKey = new NamePair(StringTable.GetLabel(-535064675), StringTable.GetLabel(-535599646));
        System.Nullable<int> sizing = picture.GetSizing();
        properties.Add(new RichPropertyEntry(sizingKey, sizing.HasValue ? sizing.GetValueOrDefault().ToString() : null));

        NamePair heightKey = new NamePair(StringTable.GetLabel(-535064689), StringTable.GetLabel(-535599670));
        System.Nullable<double> height = picture.GetHeight();
        string heightText;
        if (!height.HasValue)
        {
            heightText = null;
        }
        else
        {
            // The invariant culture gives a culture-independent decimal point. For example, 12.5
            // is written as "12.5" even under a culture that uses a comma.
            heightText = height.GetValueOrDefault().ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        }
        properties.Add(new RichPropertyEntry(heightKey, heightText));

        NamePair widthKey = new NamePair(StringTable.GetLabel(-535064655), StringTable.GetLabel(-535599670));
        System.Nullable<double> width = picture.GetWidth();
        string widthText;
        if (!width.HasValue)
        {
            widthText = null;
        }
        else
        {
            widthText = width.GetValueOrDefault().ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        }
        properties.Add(new RichPropertyEntry(widthKey, widthText));

        string structureName = StringTable.GetLabel(-535065551);
        int structureIndex = GetStructureIndex(structureName, properties);
        return AddRichValue(structureIndex, properties);
    }

    /// <summary>
    /// The drawing entry is appended before any keys are set, and its position is the returned
    /// index. The stream, the address and the more-images address each get a key only when present.
    /// </summary>
    private int AddWebImage(GemBox.Spreadsheet.RichData.RichPictureValue picture)
    {
        var entry = new DrawingEntry();
        GetWorkbook().GetQuaternaryStore().GetEntries().Add(entry);

        if (picture.PictureStream != null)
        {
            entry.SetImageKey(GetWebImageName(picture.PictureStream, picture.PictureFormat));
            PictureStreamsByKey[entry.GetImageKey()] = (picture.PictureStream, picture.PictureFormat);
        }

        if (picture.GetAddress() != null)
        {
            bool addressExists;
            // A target seen before reuses its key and is not registered again. Only new targets
            // are added to the target map.
            entry.SetAddressKey(GetTargetKey(picture.GetAddress(), out addressExists));
            if (!addressExists)
            {
                GetPictureTargets()[entry.GetAddressKey()] = picture.GetAddress();
            }
        }

        if (picture.GetMoreImagesAddress() != null)
        {
            bool moreImagesExists;
            entry.SetMoreImagesKey(GetTargetKey(picture.GetMoreImagesAddress(), out moreImagesExists));
            if (!moreImagesExists)
            {
                GetPictureTargets()[entry.GetMoreImagesKey()] = picture.GetMoreImagesAddress();
            }
        }

        return GetWorkbook().GetQuaternaryStore().GetEntries().Count - 1;
    }

    /// <summary>
    /// Same reuse rule as for local names: same stream object and format give back the existing
    /// key. Otherwise a key no drawing entry uses yet is made.
    /// </summary>
    private string GetWebImageName(System.IO.MemoryStream stream, GemBox.Spreadsheet.ExcelPictureFormat format)
    {
        foreach (var pair in PictureStreamsByKey)
        {
            StringHelper.Deconstruct(pair, out var name, out var entry);
            if ((object)entry.Item1 == (object)stream && entry.Item2 == format)
            {
                return name;
            }
        }
        return CreateImageKey();
    }

    /// <summary>
    /// Looks up the target first in this writer's map, then among the scope's archive entries,
    /// which may be absent. A hit reports exists = true and returns that key or id. A miss returns
    /// a fresh key and exists = false, so the caller records the target.
    /// </summary>
    private string GetTargetKey(string target, out bool exists)
    {
        if (GetPictureTargets().Values.Contains(target))
        {
            exists = true;
            return GetPictureTargets().First(pair => pair.Value == target).Key;
        }

        DrawingScope scope = GetWorkbook().GetQuaternaryStore().GetScope();
        bool found;
        if (scope == null)
        {
            found = false;
        }
        else
        {
            found = scope.GetArchiveEntries().Any(archiveEntry => archiveEntry.GetTarget() == target);
        }

        if (found)
        {
            exists = true;
            return GetWorkbook().GetQuaternaryStore().GetScope().GetArchiveEntries().First(archiveEntry => archiveEntry.GetTarget() == target).GetId();
        }

        exists = false;
        return CreateImageKey();
    }

    private string CreateImageKey()
    {
        // Starts at 1 and stops at the first key no drawing entry uses. For example, if entries
        // use numbers 1 and 2, the key ends in 3.
        int counter = 1;
        while (GetWorkbook().GetQuaternaryStore().GetEntries().Any(entry => entry.UsesKey(CurrentKey())))
        {
            counter++;
        }
        return CurrentKey();

        string CurrentKey()
        {
            return StringTable.GetLabel(-535460750) + counter.ToString();
        }
    }

    /// <summary>
    /// One property of a rich value: a key pair and its text. A null value means the property is
    /// left out of both the structure and the value.
    /// </summary>
    private sealed class RichPropertyEntry
    {
        private readonly NamePair key;
        private string value;

        public RichPropertyEntry(NamePair key, string value)
        {
            this.key = key;
            SetValue(value);
        }

        public NamePair GetKey()
        {
            return key;
        }

        public string GetValue()
        {
            return value;
        }

        public void SetValue(string value)
        {
            this.value = value;
        }
    }
}

internal sealed class RectangleFactory
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public DefaultColorSpaces CreateBounds(in PointInput input)
    {
        // Projects the input's three points through the input's projection and passes that
        // projection along with them.
        return new DefaultColorSpaces(input.Projection.Project(input.First), input.Projection.Project(input.Second), input.Projection.Project(input.Third), input.Projection);
    }
}

/// <summary>
/// Binary header for a picture, with a signature, a bounding rectangle, units per inch and an XOR
/// checksum.
/// </summary>
internal sealed class PlaceableHeader : IBinarySerializable
{
    private ushort inch;
    private ushort handle;
    private short left;
    private short top;
    private short right;
    private short bottom;
    private ushort checksum;

    public PlaceableHeader()
    {
    }

    public ushort GetHandle()
    {
        return handle;
    }

    public void SetHandle(ushort value)
    {
        handle = value;
    }

    public short GetLeft()
    {
        return left;
    }

    public void SetLeft(short value)
    {
        left = value;
    }

    public short GetTop()
    {
        return top;
    }

    public void SetTop(short value)
    {
        top = value;
    }

    public short GetRight()
    {
        return right;
    }

    public void SetRight(short value)
    {
        right = value;
    }

    public short GetBottom()
    {
        return bottom;
    }

    public void SetBottom(short value)
    {
        bottom = value;
    }

    /// <summary>
    /// A stored value of zero reads as 96, so scaling in ToSize never divides by zero.
    /// </summary>
    public ushort GetInch()
    {
        if (inch != 0)
        {
            return inch;
        }
        return 96;
    }

    public void SetInch(ushort value)
    {
        inch = value;
    }

    public ushort GetChecksum()
    {
        return checksum;
    }

    public void SetChecksum(ushort value)
    {
        checksum = value;
    }

    public int Width()
    {
        // Computed as int, so the difference of two shorts cannot overflow here. For example, left
        // -30000 and right 30000 give 60000.
        return GetRight() - GetLeft();
    }

    public void AdjustWidth(int width)
    {
        // The sum is cast back to short, so widths that take right past 32767 wrap around.
        SetRight((short)(GetLeft() + width));
    }

    public int Height()
    {
        return GetBottom() - GetTop();
    }

    public void AdjustHeight(int height)
    {
        SetBottom((short)(GetTop() + height));
    }

    public ImageSize ToSize()
    {
        // Scales header units to 72 per inch. For example, width 960 at 96 per inch gives 960 ×
        // 0.75 = 720.
        float scale = 72f / GetInch();
        return new ImageSize((double)(Width() * scale), (double)(Height() * scale));
    }

    public PlaceableHeader Clone()
    {
        var copy = new PlaceableHeader();
        copy.SetHandle(GetHandle());
        copy.SetLeft(GetLeft());
        copy.SetTop(GetTop());
        copy.SetRight(GetRight());
        copy.SetBottom(GetBottom());
        // Copies through GetInch, so a header with zero stored gets 96 in the clone.
        copy.SetInch(GetInch());
        copy.SetChecksum(GetChecksum());
        return copy;
    }

    /// <summary>
    /// Serializes a clone with the checksum set to zero, then XORs its first ten 16-bit words.
    /// Those ten words cover everything before the checksum: signature 2, handle 1, rectangle 4,
    /// inch 1, reserved 2.
    /// </summary>
    public ushort ComputeChecksum()
    {
        ushort result = 0;
        using (var stream = new System.IO.MemoryStream())
        using (var writer = new System.IO.BinaryWriter(stream))
        {
            var copy = Clone();
            copy.SetChecksum(0);
            copy.Write(writer);
            using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(stream.ToArray())))
            {
                // Exactly ten reads. The eleventh word, the checksum itself, is left out of the
                // XOR.
                for (int i = 0; i < 10; i++)
                {
                    ushort word = reader.ReadUInt16();
                    result ^= word;
                }
            }
        }
        return result;
    }

    public override string ToString()
    {
        return GetKey();
    }

    public void Read(System.IO.BinaryReader reader)
    {
        var signature = reader.ReadBytes(4);
        // Any other signature throws before a field is read, so a failed read changes no fields.
        if (signature[0] != 215 || signature[1] != 205 || signature[2] != 198 || signature[3] != 154)
        {
            throw new InvalidFormatException2(StringTable.GetLabel(-535788499));
        }
        SetHandle(reader.ReadUInt16());
        SetLeft(reader.ReadInt16());
        SetTop(reader.ReadInt16());
        SetRight(reader.ReadInt16());
        SetBottom(reader.ReadInt16());
        SetInch(reader.ReadUInt16());
        // The reserved four bytes are read and dropped, keeping the checksum at the right offset.
        reader.ReadUInt32();
        SetChecksum(reader.ReadUInt16());
    }

    public void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(new byte[] { 215, 205, 198, 154 });
        writer.Write(GetHandle());
        writer.Write(GetLeft());
        writer.Write(GetTop());
        writer.Write(GetRight());
        writer.Write(GetBottom());
        // Writes the raw field, not GetInch, so a stored zero is written as zero.
        writer.Write(inch);
        // Reserved value, always zero, matching the four bytes Read skips.
        writer.Write(0u);
        writer.Write(GetChecksum());
    }

    public string GetKey()
    {
        // Builds a multi-line text dump, one labelled field per line. ToString returns the same
        // text.
        var builder = new System.Text.StringBuilder(StringTable.GetLabel(-535788473));
        builder.AppendLine();
        builder.AppendLine(StringTable.GetLabel(-535788438) + GetHandle().ToString());
        builder.AppendLine(StringTable.GetLabel(-535787623) + GetLeft().ToString());
        builder.AppendLine(StringTable.GetLabel(-535787626) + GetTop().ToString());
        builder.AppendLine(StringTable.GetLabel(-535787646) + GetRight().ToString());
        builder.AppendLine(StringTable.GetLabel(-535787600) + GetBottom().ToString());
        builder.AppendLine(StringTable.GetLabel(-535787601) + GetInch().ToString());
        builder.AppendLine(StringTable.GetLabel(-535787556) + GetChecksum().ToString());
        return builder.ToString();
    }

    public void WriteTo(RecordSerializer serializer)
    {
    }
}

/// <summary>
/// Drawable element that draws by replaying a recorded canvas under its own transform.
/// </summary>
internal sealed class ShapeElement : TransformedElement, System.IEquatable<ShapeElement>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DefaultBlendSource blendSource;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TextStyleKey textStyle;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RecordingCanvas recording;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TextRenderer renderer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingSurfaceBase surface;

    public ShapeElement(DefaultBlendSource blendSource, TextStyleKey textStyle, RecordingCanvas recording, TextRenderer renderer, DrawingSurfaceBase surface, System.Numerics.Matrix3x2 transform = default(System.Numerics.Matrix3x2)) : base(transform)
    {
        this.blendSource = blendSource;
        this.textStyle = textStyle;
        this.recording = recording;
        this.renderer = renderer;
        this.surface = surface;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override RecordingMetadata GetLayerFlags()
    {
        // Passes on the recording's flags with HasText cleared, so this layer never reports text.
        return recording.GetMetadata() & ~RecordingMetadata.HasText;
    }

    public override TransformedElement WithTransform(System.Numerics.Matrix3x2 transform)
    {
        // Shares every component with this element; only the transform differs.
        return new ShapeElement(blendSource, textStyle, recording, renderer, surface, transform);
    }

    public override ImageSize Size
    {
        get
        {
            return textStyle.GetFallback().GetBounds().ToSize();
        }
    }

    public override void Draw(DrawingContext2 context)
    {
        // A new canvas is built for each draw, from the fallback style's region and this element's
        // transform. The recording is then replayed onto it.
        recording.Replay(new DrawingCanvas(((BoundingRect)textStyle.GetFallback()).GetRegion(), context, renderer, surface, textStyle, Transform), context);
    }

    public override void DrawClipped(DrawingCanvas canvas, DrawingContext2 context, ClipRegion clip, ClipRegion bounds, System.Nullable<AxisFlags> axes)
    {
        // Throws on every call, so callers must not draw this element clipped.
        throw new System.InvalidOperationException();
    }

    public bool Equals(ShapeElement other)
    {
        // Equality looks only at the blend source object and the angle. GetHashCode combines the
        // same two values, so equal elements hash alike.
        return other != null && (object)blendSource == (object)other.blendSource && GetAngle() == other.GetAngle();
    }

    public override bool Equals(DrawableElement other)
    {
        return this.Equals(other as ShapeElement);
    }

    public override int GetHashCode()
    {
        return HashBuilder.Combine<DefaultBlendSource, double>(blendSource, GetAngle());
    }

    public override string ToString(string format, System.IFormatProvider provider)
    {
        return string.Format(provider, StringTable.GetLabel(-535541542), (object)Transform);
    }
}

/// <summary>
/// Filter that accepts only blank cell values.
/// </summary>
internal sealed class TypeFilter : ColorTransformBase
{
    protected override bool ApplyFilter(Expression expression)
    {
        return (object)expression is BlankCellValue;
    }
}
