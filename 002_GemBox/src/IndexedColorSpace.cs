internal sealed partial class IndexedColorSpace : GemBox.Pdf.Content.Colors.PdfColorSpace {
    /// <summary>
    /// Backing PDF array in the layout Create writes: family name, base space, high value and
    /// lookup data at indices 0 to 3.
    /// </summary>
    private readonly GemBox.Pdf.Objects.PdfArray array;
    /// <summary>
    /// Cached by GetBaseSpace after the first resolution of array item 1.
    /// </summary>
    private GemBox.Pdf.Content.Colors.PdfColorSpace baseSpace;
    /// <summary>
    /// Lookup table read through GetLookupColors, which the conversion members index with component
    /// 0.
    /// </summary>
    private ColorValue4[] lookupColors;
    internal IndexedColorSpace(GemBox.Pdf.Objects.PdfArray array) {
        this.array = array;
        // Records this object as the array's State, linking the PDF array back to the color space
        // built from it.
        this.array.State = this;
    }
    public override GemBox.Pdf.Content.Colors.PdfColorSpaceFamily Family => GemBox.Pdf.Content.Colors.PdfColorSpaceFamily.Indexed;
    /// <summary>
    /// One colorant: an indexed color is a single palette index.
    /// </summary>
    public override int ColorantCount => 1;
    /// <summary>
    /// Takes the larger of 1 and the base space's count, so a buffer sized by it can hold either an
    /// index or a looked-up base color.
    /// </summary>
    internal override int GetMaxComponentCount() => System.Math.Max(ColorantCount, GetBaseSpace().GetMaxComponentCount());
    /// <summary>
    /// The index component decodes over 0 through the high value, inclusive.
    /// </summary>
    internal override ColorConstants[] GetDecodeRanges() => new ColorConstants[] { new ColorConstants(0d, GetHighValue(), true) };
    internal override ColorValue4 GetDefaultColor() => ColorSpaceDefaults.bdwj;
    internal override GemBox.Pdf.Objects.PdfBasicObject GetSourceObject() => array;
    internal override GemBox.Pdf.Objects.PdfBasicCollection Source => array;
    /// <summary>
    /// Resolves array item 3, which LookupInfo allows to be a string or a stream.
    /// </summary>
    private GemBox.Pdf.Objects.PdfBasicObject GetLookupObject() => array.ResolveItem(3, LookupInfo);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo BaseSpaceInfo = new(PdfObjectType2.Name | PdfObjectType2.Array, 164, PdfRequirement.Required, null);
    /// <summary>
    /// Writes a four-element array: the Indexed family name, the base space's own source object,
    /// the high value as an integer, and a hexadecimal PDF string made from a ByteSegment over
    /// lookup.
    /// </summary>
    internal static IndexedColorSpace Create(GemBox.Pdf.Content.Colors.PdfColorSpace baseColorSpace, int highValue, byte[] lookup, int length) {
        var result = GemBox.Pdf.Objects.PdfArray.Create(4);
        result.Add(EnumHelper.ayvo<GemBox.Pdf.Content.Colors.PdfColorSpaceFamily>(GemBox.Pdf.Content.Colors.PdfColorSpaceFamily.Indexed));
        result.Add(baseColorSpace.GetSourceObject());
        result.Add(GemBox.Pdf.Objects.PdfInteger.Create(highValue));
        result.Add(GemBox.Pdf.Objects.PdfString.bowi(GemBox.Pdf.Objects.PdfStringForm.Hexadecimal, new ByteSegment(0, length, lookup)));
        return new IndexedColorSpace(result);
    }
    /// <summary>
    /// Resolves item 1 through ColorSpaceRegistry once and caches it; later calls return the cached
    /// instance.
    /// </summary>
    internal GemBox.Pdf.Content.Colors.PdfColorSpace GetBaseSpace() => baseSpace ?? (baseSpace = ColorSpaceRegistry.GetColorSpace(array.ResolveItem(1, BaseSpaceInfo)));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo HighValueInfo = new(PdfObjectType2.Number, 164, PdfRequirement.Required, null);
    /// <summary>
    /// Returns the raw lookup bytes plus the entry count and base space the caller needs to split
    /// them. count is the high value plus one, so a high value of 255 means 256 entries. A stream
    /// is decoded and read whole and a string supplies its bytes; any other object leaves the
    /// result null.
    /// </summary>
    internal byte[] ReadLookupBytes(out int count, out GemBox.Pdf.Content.Colors.PdfColorSpace baseColorSpace) {
        count = GetHighValue() + 1;
        baseColorSpace = GetBaseSpace();
        byte[] data = null;
        switch (GetLookupObject()) {
            case GemBox.Pdf.Objects.PdfStream stream:
                using (var content = stream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Read, GemBox.Pdf.Objects.PdfStreamDataState.Decoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default)) data = StreamExtensions3.ReadAllBytes(content);
                break;
            case GemBox.Pdf.Objects.PdfString text:
                data = text.__n004fb3ac266f947c471777a5().jgg();
                break;
        }
        return data;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo LookupInfo = new(PdfObjectType2.String | PdfObjectType2.Stream, 164, PdfRequirement.Required, null);
    /// <summary>
    /// Maps component 0 through the 0..high decode range with bkwo, then adds 0.5 before the int
    /// cast so a non-negative result rounds to the nearest entry. For example, 2.6 becomes 3.1 and
    /// then index 3. The looked-up color is then converted by the base space.
    /// </summary>
    internal override bool TryConvertToRgb(ColorValue4 color, out double red, out double green, out double blue) => GetBaseSpace().TryConvertToRgb(GetLookupColors()[(int)(GemBox.Pdf.Content.Colors.PdfColorSpace.bkwo(color[0], new ColorConstants(0d, GetHighValue(), true)) + 0.5)], out red, out green, out blue);
    internal override string GetComponentName(int index) => ResourceStrings.ResolveString(1898165793);
    /// <summary>
    /// Builds one Brush4 per entry, each with 255 as its first value, for gray or three-colorant
    /// bases. It returns null for any other base family, or when ReadLookupBytes gives no data or a
    /// count of zero or less.
    /// </summary>
    internal Brush4[] GetPalette() {
        var data = ReadLookupBytes(out var count, out var baseColorSpace);
        if (data == null || count <= 0) return null;
        var palette = new Brush4[count];
        var family = baseColorSpace.Family;
        switch (family) {
            case GemBox.Pdf.Content.Colors.PdfColorSpaceFamily.DeviceGray:
            // An ICC-based space takes the gray branch only with one colorant; with three it takes
            // the RGB branch below.
            case GemBox.Pdf.Content.Colors.PdfColorSpaceFamily.ICCBased when baseColorSpace.ColorantCount == 1:
                for (var index = 0;; index++) {
                    if (index >= palette.Length) break;
                    // One byte per entry, repeated into the last three Brush4 values.
                    var gray = GetLookupByte(data, index);
                    palette[index] = new((byte)255, gray, gray, gray);
                }
                break;
            case GemBox.Pdf.Content.Colors.PdfColorSpaceFamily.DeviceRGB:
            case GemBox.Pdf.Content.Colors.PdfColorSpaceFamily.ICCBased when baseColorSpace.ColorantCount == 3:
                // index steps by one and offset by three, so entry 2 reads bytes 6, 7 and 8.
                for ((var index, var offset) = (0, 0);; offset += 3) {
                    if (index >= palette.Length) break;
                    palette[index] = new((byte)255, GetLookupByte(data, offset), GetLookupByte(data, offset + 1), GetLookupByte(data, offset + 2));
                    index++;
                }
                break;
            default: palette = null; break;
        }
        return palette;
    }
    /// <summary>
    /// Casting to uint turns a negative offset into a large value, so one comparison rejects both
    /// ends. Out-of-range reads give 0, so a short table pads missing bytes with 0. For example,
    /// count 2 over a 5-byte RGB table makes entry 1 from bytes 3, 4 and 0.
    /// </summary>
    private static byte GetLookupByte(byte[] data, int offset) => (uint)offset < (uint)data.Length ? data[offset] : (byte)0;
    /// <summary>
    /// Unlike TryConvertToRgb, this member and the next truncate component 0 straight to an index,
    /// with no decode mapping or rounding.
    /// </summary>
    internal override bool? __nf18d8dade7b594592e472778(ColorValue4 color) => GetBaseSpace().__nf18d8dade7b594592e472778(GetLookupColors()[(int)color[0]]);
    internal override ColorValue4 __ndefcc1a5e2eba4bb00684d1e(ColorValue4 color) => GetLookupColors()[(int)color[0]];
    /// <summary>
    /// Packs each color into three bytes from the last three values jev outputs, ignoring the
    /// first. Without profile data, a table in which every entry has three equal bytes is shrunk to
    /// one byte per entry with a DeviceGray base; otherwise it stays DeviceRGB. With profile data
    /// the base is a three-component ICC space.
    /// </summary>
    internal static IndexedColorSpace Create(Brush4[] colors, byte[] profileData, bool profileFlag) {
        var data = new byte[colors.Length * 3];
        var offset = 0;
        for (var index = 0; index < colors.Length; index++, offset += 3) {
            colors[index].jev(out _, out var red, out var green, out var blue);
            data[offset] = red;
            data[offset + 1] = green;
            data[offset + 2] = blue;
        }
        GemBox.Pdf.Content.Colors.PdfColorSpace baseColorSpace;
        if (profileData == null) {
            var isGray = true;
            for (var index = 0; index < data.Length; index += 3) if (data[index] != data[index + 1] || data[index] != data[index + 2]) {
                isGray = false;
                break;
            }
            if (isGray) {
                int source;
                int target;
                // Compacting in place works because target never passes source:
                // [10,10,10,200,200,200] becomes [10,200] after the resize.
                for ((source, target) = (0, 0); source < data.Length; source += 3, target++) data[target] = data[source];
                System.Array.Resize(ref data, data.Length / 3);
                baseColorSpace = GemBox.Pdf.Content.Colors.PdfColorSpace.DeviceGray;
            } else baseColorSpace = GemBox.Pdf.Content.Colors.PdfColorSpace.DeviceRGB;
        } else baseColorSpace = IccBasedColorSpace.CreateFromData(3, profileData, profileFlag);
        // The high value is the last index, one less than the color count; an empty colors array
        // gives an empty gray table and -1.
        return Create(baseColorSpace, colors.Length - 1, data, data.Length);
    }
}
