/// <summary>
/// Groups several separate pieces: an encoder settings holder, a singleton three-channel RGB color
/// space, an assembly-resource stream source, a font lookup key, a base class for formula values,
/// and a registrar for three formula functions. Encode and EncodeAsync build an EncoderDispatcher
/// from the encoder itself and the image's configuration, then hand it to AsyncStreamCopy.
/// FileStreamSource turns dotted resource names into slash paths and opens them, turning missing
/// files into one IOException. FontKey4 builds string keys and lazily caches a font file looked up
/// in its source's font table. DataValue reduces values to scalars and orders mixed types, and the
/// registered functions flatten their arguments with ValueFlattener before joining, counting or
/// multiplying them.
/// </summary>
internal sealed class JpegEncoder : EncoderBase2, IPageMetrics
{
    /// <summary>
    /// Nullable; stays null until SetDensity runs, and is read back through GetOverride.
    /// </summary>
    private CompressionMode2? density;

    /// <summary>
    /// Read back through GetMode and set by SetProfile.
    /// </summary>
    private ColorProfile2 profile;

    /// <summary>
    /// Starts false; read back through IsVisible and set by SetEnabled.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// Starts at 75 and is read back through GetWidth.
    /// </summary>
    private int quality = 75;

    /// <summary>
    /// Starts at Level4 and is read back through GetStyle.
    /// </summary>
    private CompressionLevel2 compressionLevel = CompressionLevel2.Level4;

    /// <summary>
    /// Starts true and is read back through IsEnabled, not through IsVisible, which reports the
    /// separate enabled field.
    /// </summary>
    private bool progressive = true;

    /// <summary>
    /// Starts at 1 and is read back through GetDepth.
    /// </summary>
    private int horizontalScale = 1;

    /// <summary>
    /// Starts at 50 and is read back through GetHeight.
    /// </summary>
    private int brightness = 50;

    private int contrast = 60;

    /// <summary>
    /// Starts at 100 and is read back through GetCount.
    /// </summary>
    private int tolerance = 100;

    public CompressionMode2? GetOverride()
    {
        return density;
    }

    public void SetDensity(CompressionMode2? value)
    {
        density = value;
    }

    public int GetWidth()
    {
        return quality;
    }

    public void SetQuality(int value)
    {
        quality = value;
    }

    public CompressionLevel2 GetStyle()
    {
        return compressionLevel;
    }

    public void SetCompressionLevel(CompressionLevel2 value)
    {
        compressionLevel = value;
    }

    public bool IsEnabled()
    {
        return progressive;
    }

    public void SetProgressive(bool value)
    {
        progressive = value;
    }

    public int GetDepth()
    {
        return horizontalScale;
    }

    public void SetHorizontalScale(int value)
    {
        horizontalScale = value;
    }

    public int GetHeight()
    {
        return brightness;
    }

    public void SetBrightness(int value)
    {
        brightness = value;
    }

    public int GetContrast()
    {
        return contrast;
    }

    public void SetContrast(int value)
    {
        contrast = value;
    }

    public ColorProfile2 GetMode()
    {
        return profile;
    }

    public void SetProfile(ColorProfile2 value)
    {
        profile = value;
    }

    public bool IsVisible()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int GetCount()
    {
        return tolerance;
    }

    public void SetTolerance(int value)
    {
        tolerance = value;
    }

    public void Encode<TPixel>(Image<TPixel> image, global::System.IO.Stream stream) where TPixel: unmanaged, IPixel<TPixel>
    {
        // A new EncoderDispatcher is built on every call from this encoder and the image's
        // configuration, so each encode starts from the settings as they are at that moment.
        AsyncStreamCopy.Encode<TPixel>(new EncoderDispatcher(this, DocumentExtensions.GetConfiguration(image)), image, stream);
    }

    public global::System.Threading.Tasks.Task EncodeAsync<TPixel>(Image<TPixel> image, global::System.IO.Stream stream, global::System.Threading.CancellationToken cancellationToken) where TPixel: unmanaged, IPixel<TPixel>
    {
        // Same path as Encode, but it returns the task from AsyncStreamCopy.EncodeAsync and passes
        // the cancellation token straight through.
        return AsyncStreamCopy.EncodeAsync<TPixel>(new EncoderDispatcher(this, DocumentExtensions.GetConfiguration(image)), image, stream, cancellationToken);
    }
}
internal sealed class DeviceRgbColorSpace : ColorSpace3
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly Utf8Sequence colorSpace;

    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly DeviceRgbColorSpace Instance;

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override bool HasFixedChannels()
    {
        return true;
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override ColorSample2 GetDefaultPixel()
    {
        // The default pixel is the zero-initialized ColorSample2, and ResetPixel below has an
        // empty body.
        return default(ColorSample2);
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override void ResetPixel(ColorSample2 pixel)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    public override ColorSpaceKind GetColorSpaceKind()
    {
        return ColorSpaceKind.DeviceRGB;
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override bool IsChannelInterleaved()
    {
        return true;
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    public override int GetChannelCount()
    {
        // Three channels, read at indices 0, 1 and 2 as red, green and blue by TryConvertToRgb and
        // the paint methods.
        return 3;
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override ColorComponents GetWhitePoint()
    {
        return ColorSpaces.DefaultWhitePoint;
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override Operand GetColorProfile()
    {
        return colorSpace;
    }

    internal override DataSource2 Source
    {
        get
        {
            return default(DataSource2);
        }
    }

    /// <summary>
    /// Reads indices 0 to 2, so components must hold at least three values. Each one is clamped
    /// with ComponentKind.Unit, and the method returns true in every case.
    /// </summary>
    internal override bool TryConvertToRgb(ColorComponents components, out double red, out double green, out double blue)
    {
        red = ColorSpace3.ClampComponent(components[0], ComponentKind.Unit);
        green = ColorSpace3.ClampComponent(components[1], ComponentKind.Unit);
        blue = ColorSpace3.ClampComponent(components[2], ComponentKind.Unit);
        return true;
    }

    internal override string GetComponentName(int index)
    {
        // Indices outside 0 to 2 give an empty string rather than an exception.
        switch (index)
        {
            case 0:
                return ResourceStrings.GetString(-1865254511);
            case 1:
                return ResourceStrings.GetString(-1865251477);
            case 2:
                return ResourceStrings.GetString(-1865252688);
            default:
                return string.Empty;
        }
    }

    internal override void WriteRgbPixel(ColorPainter painter, bool isStroke, bool isOverprint, ColorComponents components)
    {
        // When components report IsNamed, the channels are not read and black (0, 0, 0) is painted
        // instead.
        if (components.IsNamed())
        {
            painter.WriteRgbPixel(0d, 0d, 0d);
            return;
        }
        painter.WriteRgbPixel(components[0], components[1], components[2]);
    }

    internal override void WriteRgbPixelScaled(ColorPainter painter, bool isStroke, bool isOverprint, ColorComponents components)
    {
        // Same rule as WriteRgbPixel, routed to the painter's scaled overload.
        if (components.IsNamed())
        {
            painter.WriteRgbPixelScaled(0d, 0d, 0d);
            return;
        }
        painter.WriteRgbPixelScaled(components[0], components[1], components[2]);
    }

    static DeviceRgbColorSpace()
    {
        DeviceRgbColorSpace.Instance = new DeviceRgbColorSpace();
    }

    private DeviceRgbColorSpace()
    {
        this.colorSpace = EnumConverter.ToName<ColorSpaceKind>(ColorSpaceKind.DeviceRGB);
    }
}
internal sealed class FileStreamSource : StreamResourceBase
{
    /// <summary>
    /// The dotted resource name as given: GetName rewrites it into a slash path, while OpenStream
    /// and GetFileExtension use it unchanged.
    /// </summary>
    private readonly string resourcePath;

    internal FileStreamSource(AssemblyResolver resolver, AssemblyKey key, string resourcePath) : base(resolver, key)
    {
        this.resourcePath = resourcePath;
    }

    private string GetRootNamespace()
    {
        // The default namespace of CultureSource is preferred. The assembly key from
        // CultureProvider is asked only when that first value is null.
        string rootNamespace = CultureSource.GetDefaultNamespace();
        if (rootNamespace == default(string))
        {
            rootNamespace = CultureProvider.GetAssemblyKey().GetDefaultNamespace();
        }
        return rootNamespace;
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    protected override string GetName()
    {
        return ToResourcePath(resourcePath, GetRootNamespace());
    }

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    internal override string GetFileExtension()
    {
        // Path.GetExtension returns the last dot segment with its dot, e.g. ".png" for
        // "Root.Images.logo.png".
        return global::System.IO.Path.GetExtension(resourcePath);
    }

    internal override global::System.IO.Stream OpenStream()
    {
        global::System.IO.Stream stream = default(global::System.IO.Stream);
        // If no resolution is found, stream stays null and the final line throws.
        AssemblyResolution resolution = CultureProvider.ResolveFor(CultureSource, default(global::System.Reflection.Assembly));
        if (resolution != default(AssemblyResolution))
        {
            try
            {
                stream = resolution.OpenResource(resourcePath);
            }
            catch (global::System.IO.IOException exception)
            {
                // A missing or unloadable file is treated as not found, so the caller gets the
                // single resource-not-found IOException below. Any other IOException propagates
                // unchanged.
                if (!(exception is global::System.IO.FileNotFoundException) && !(exception is global::System.IO.FileLoadException))
                {
                    throw;
                }
            }
        }
        // A null stream becomes an IOException naming resourcePath. This covers no resolution, a
        // swallowed exception, or OpenResource returning null.
        return stream ?? throw new global::System.IO.IOException(ErrorMessages.ResourceNotFound(resourcePath));
    }

    internal static string ToResourcePath(string path, string rootNamespace)
    {
        // Strips the root namespace plus one following character, then turns every dot before the
        // last one into a slash. Example: "Root.Images.Icons.logo.png" with root "Root" gives
        // prefixLength 5, last dot at 22 and folderLength 17, so the result is
        // "Images/Icons/logo.png".
        int prefixLength = path.StartsWith(rootNamespace, global::System.StringComparison.Ordinal) ? rootNamespace.Length + 1 : 0;
        // Measured relative to the string after the prefix is removed, which is why prefixLength
        // is subtracted.
        int folderLength = path.LastIndexOf('.') - prefixLength;
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder(path);
        builder.Remove(0, prefixLength);
        // A negative length means no dot remains after the prefix, so only the prefix is removed
        // and no dots are replaced.
        if (folderLength >= 0)
        {
            builder.Replace('.', '/', 0, folderLength);
        }
        return builder.ToString();
    }
}
internal sealed class FontKey4
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DocumentModel3 source;

    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private ResourceEntry resolvedFontFile;

    private string baseName;

    private readonly string familyName;

    private string variant;

    private readonly bool isVertical;

    /// <summary>
    /// Chains to the private constructor for family, variant and vertical flag, then adds source
    /// and base name.
    /// </summary>
    internal FontKey4(DocumentModel3 source, string baseName, string familyName, string variant, bool isVertical) : this(familyName, variant, isVertical)
    {
        this.source = source;
        SetBaseName(baseName);
    }

    private FontKey4(string familyName, string variant, bool isVertical)
    {
        this.familyName = familyName;
        SetVariant(variant);
        this.isVertical = isVertical;
    }

    public string GetBaseName()
    {
        return baseName;
    }

    private void SetBaseName(string value)
    {
        baseName = value;
    }

    public string GetFamilyName()
    {
        return familyName;
    }

    public string GetVariant()
    {
        return variant;
    }

    private void SetVariant(string value)
    {
        variant = value;
    }

    public bool IsVertical()
    {
        return isVertical;
    }

    public string GetFullName()
    {
        // Joins the document's full title, a fixed separator string and the base name, in that
        // order.
        return source.FullTitle() + ResourceStrings.GetString(-1865220374) + GetBaseName();
    }

    public FontCollection2 GetFontSource()
    {
        return source.GetFonts();
    }

    public ResourceEntry AsFontFile()
    {
        // The as cast yields null when source is not a ResourceEntry, and also when source is
        // null.
        return this.source as ResourceEntry;
    }

    public ResourceEntry ResolveFontFile()
    {
        // Vertical keys never resolve a file and leave the cache untouched.
        if (IsVertical())
        {
            return default(ResourceEntry);
        }
        if (resolvedFontFile == default(ResourceEntry))
        {
            // Looks up the name from GetVariantName in the source's font file table. On a miss,
            // TryGetValue writes default into the cache.
            GetFontSource().GetFiles().TryGetValue(GetVariantName(source.GetName(), GetVariant(), IsVertical()), out resolvedFontFile);
        }
        return resolvedFontFile;
    }

    internal string GetKey()
    {
        string key = BuildKey(source.GetName(), GetFamilyName(), GetVariant(), IsVertical());
        // Only vertical keys append the separator and base name. Two vertical keys that differ
        // only in base name therefore get distinct keys, while two such horizontal keys do not.
        if (IsVertical())
        {
            key = key + ResourceStrings.GetString(-1865225875) + GetBaseName();
        }
        return key;
    }

    internal static string BuildKey(string name, string familyName, string variant, bool isVertical)
    {
        // Layout is family, separator, variant name, separator, then one of two suffix strings
        // chosen by isVertical. GetKey uses the same separator.
        return familyName + ResourceStrings.GetString(-1865225875) + GetVariantName(name, variant, isVertical) + ResourceStrings.GetString(-1865225875) + (isVertical ? ResourceStrings.GetString(-1865391982) : ResourceStrings.GetString(-1865083547));
    }

    private static string GetVariantName(string name, string variant, bool isVertical)
    {
        // Horizontal variants are combined with the source name by FontNameResolver2.Combine, and
        // vertical variants are used as is.
        if (!isVertical)
        {
            return FontNameResolver2.Combine(name, variant);
        }
        return variant;
    }

    public void UpdateVariant(string value)
    {
        SetVariant(value);
    }

    public FontKey4 Clone()
    {
        // The copy shares the same source but not the cached font file, so the clone resolves that
        // file again on first use.
        return new FontKey4(source, GetBaseName(), GetFamilyName(), GetVariant(), IsVertical());
    }

    public bool IsSameAs(FontKey4 other)
    {
        // The comparison ignores source and base name. The same reference matches at once, and a
        // null other never matches.
        return (object)this == (object)other || other != default(FontKey4) && GetVariant() == other.GetVariant() && GetFamilyName() == other.GetFamilyName() && IsVertical() == other.IsVertical();
    }

    public override string ToString()
    {
        // Arguments go to the format string in the order base name, family, variant, vertical
        // flag.
        return string.Format(default(global::System.IFormatProvider), ResourceStrings.GetString(-1865086229), new object[] { GetBaseName(), GetFamilyName(), GetVariant(), IsVertical() });
    }

    public static FontKey4 Create(string familyName, string variant, bool isVertical, string baseName)
    {
        // Goes through the private constructor, so the key has no source.
        FontKey4 key = new FontKey4(familyName, variant, isVertical);
        key.SetBaseName(baseName);
        return key;
    }
}
/// <summary>
/// Abstract formula value. Subclasses supply the token kind, text form, raw value, evaluated value
/// and children. This base class builds the scalar, typed and matrix views and the ordering on top
/// of GetRawValue.
/// </summary>
internal abstract class DataValue
{
    public abstract FormulaTokenKind GetTokenKind();

    internal abstract void Format(global::System.Text.StringBuilder builder, bool isNested, bool invariant, EvaluationContext2 context);

    public abstract object GetRawValue(EvaluationContext2 context);

    public abstract DataValue Evaluate(EvaluationContext2 context);

    public abstract global::System.Collections.Generic.IEnumerable<DataValue> GetChildren();

    /// <summary>
    /// Ordered type pairs that are never converted into each other during comparison. Item1 sorts
    /// before Item2, so numbers sort before strings and strings sort before booleans.
    /// </summary>
    private static readonly global::System.Collections.Generic.IList<global::System.Tuple<global::System.Type, global::System.Type>> IncompatiblePairs = new global::System.Collections.Generic.List<global::System.Tuple<global::System.Type, global::System.Type>>
    {
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(string), typeof(bool)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(byte), typeof(string)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(short), typeof(string)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(int), typeof(string)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(long), typeof(string)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(decimal), typeof(string)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(float), typeof(string)),
        new global::System.Tuple<global::System.Type, global::System.Type>(typeof(double), typeof(string))
    };

    public sealed override string ToString()
    {
        // Sealed, so every subclass prints the invariant form with no evaluation context.
        return Format(true);
    }

    public string Format(bool invariant)
    {
        return Format(invariant, default(EvaluationContext2));
    }

    public string Format(bool invariant, EvaluationContext2 context)
    {
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
        // Formatting starts at the top level, with isNested false.
        Format(builder, false, invariant, context);
        return builder.ToString();
    }

    public int CompareTo(DataValue other, EvaluationContext2 context)
    {
        // Both sides are reduced to scalars first, so a single-item collection compares as its
        // item.
        return CompareValues(GetScalarValue(context), other.GetScalarValue(context), context);
    }

    /// <summary>
    /// Ordering steps: missing comparables, listed incompatible type pairs, numeric widening, a
    /// string fallback, then case-insensitive ordinal comparison for strings.
    /// </summary>
    public static int CompareValues(object first, object second, EvaluationContext2 context)
    {
        global::System.IComparable left = first as global::System.IComparable;
        global::System.IComparable right = second as global::System.IComparable;
        // Two values that both lack IComparable, nulls included, compare as equal.
        if (left == default(global::System.IComparable) && right == default(global::System.IComparable))
        {
            return 0;
        }
        // When only one side lacks IComparable, a conversion to the other side's type is tried. If
        // that side still has none, it sorts after the other: 1 here, -1 in the mirrored branch.
        if (left == default(global::System.IComparable))
        {
            left = ValueConversions.ConvertValue(left, right.GetType(), context) as global::System.IComparable;
            if (left == default(global::System.IComparable))
            {
                return 1;
            }
        }
        else if (right == default(global::System.IComparable))
        {
            right = ValueConversions.ConvertValue(right, left.GetType(), context) as global::System.IComparable;
            if (right == default(global::System.IComparable))
            {
                return -1;
            }
        }
        global::System.Type leftType = left.GetType();
        global::System.Type rightType = right.GetType();
        if (leftType != rightType)
        {
            // Pairs listed in IncompatiblePairs, in either order, skip conversion and are ordered
            // by type alone.
            if (!AreComparable(leftType, rightType))
            {
                return CompareIncompatible(leftType, rightType);
            }
            try
            {
                // Converts toward whichever side IsWiderNumericType reports as wider. E.g. int 3
                // against double 2.5 becomes 3.0 if double counts as wider, and then compares
                // greater.
                if (ValueConversions.IsWiderNumericType(rightType, leftType))
                {
                    left = ValueConversions.ConvertValue(left, rightType, context) as global::System.IComparable;
                }
                else
                {
                    right = ValueConversions.ConvertValue(right, leftType, context) as global::System.IComparable;
                }
            }
            catch (global::System.Exception)
            {
                // A failed conversion is recovered only when the right side is a string. The left
                // value is turned into its text so both compare as strings; otherwise the
                // exception propagates.
                if (right.GetType() != typeof(string))
                {
                    throw;
                }
                left = left.ToString();
                leftType = left.GetType();
            }
        }
        // Strings compare with OrdinalIgnoreCase, so "abc" equals "ABC". Everything else uses the
        // left value's CompareTo.
        if (leftType == typeof(string))
        {
            return global::System.StringComparer.OrdinalIgnoreCase.Compare((object)left, (object)right);
        }
        return left.CompareTo((object)right);
    }

    private static bool AreComparable(global::System.Type leftType, global::System.Type rightType)
    {
        // True only when neither (left, right) nor (right, left) appears in IncompatiblePairs.
        return global::System.Linq.Enumerable.All<global::System.Tuple<global::System.Type, global::System.Type>>((global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::System.Type, global::System.Type>>)IncompatiblePairs, new global::System.Func<global::System.Tuple<global::System.Type, global::System.Type>, bool>(delegate(global::System.Tuple<global::System.Type, global::System.Type> pair)
        {
            return pair.Item1 != leftType || pair.Item2 != rightType;
        })) && global::System.Linq.Enumerable.All<global::System.Tuple<global::System.Type, global::System.Type>>((global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::System.Type, global::System.Type>>)IncompatiblePairs, new global::System.Func<global::System.Tuple<global::System.Type, global::System.Type>, bool>(delegate(global::System.Tuple<global::System.Type, global::System.Type> pair)
        {
            return pair.Item1 != rightType || pair.Item2 != leftType;
        }));
    }

    private static int CompareIncompatible(global::System.Type leftType, global::System.Type rightType)
    {
        // Finds the listed pair in either order. First throws if neither order is listed, so
        // callers must already have had false from AreComparable. The left side sorts first (-1)
        // when it is the pair's Item1: int against string gives -1, string against int gives 1.
        if ((global::System.Linq.Enumerable.FirstOrDefault<global::System.Tuple<global::System.Type, global::System.Type>>((global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::System.Type, global::System.Type>>)IncompatiblePairs, new global::System.Func<global::System.Tuple<global::System.Type, global::System.Type>, bool>(delegate(global::System.Tuple<global::System.Type, global::System.Type> pair)
        {
            return pair.Item1 == leftType && pair.Item2 == rightType;
        })) ?? global::System.Linq.Enumerable.First<global::System.Tuple<global::System.Type, global::System.Type>>((global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::System.Type, global::System.Type>>)IncompatiblePairs, new global::System.Func<global::System.Tuple<global::System.Type, global::System.Type>, bool>(delegate(global::System.Tuple<global::System.Type, global::System.Type> pair)
        {
            return pair.Item1 == rightType && pair.Item2 == leftType;
        }))).Item1 != leftType)
        {
            return 1;
        }
        return -1;
    }

    public virtual object GetScalarValue(EvaluationContext2 context)
    {
        object value = GetRawValue(context);
        // Strings return before the IEnumerable checks, which would otherwise treat them as a
        // sequence of characters.
        if (value is string)
        {
            return value;
        }
        CompiledNode node = value as CompiledNode;
        if (node != null)
        {
            using (global::System.Collections.Generic.IEnumerator<object> enumerator = node.GetEnumerator())
            {
                // A CompiledNode must hold at most one item: empty gives null, and two or more
                // throw InvalidOperationException.
                if (!enumerator.MoveNext())
                {
                    return default(object);
                }
                object first = enumerator.Current;
                if (enumerator.MoveNext())
                {
                    throw new global::System.InvalidOperationException(ResourceStrings.GetString(-1865300750));
                }
                return first;
            }
        }
        global::System.Collections.IEnumerable enumerable = value as global::System.Collections.IEnumerable;
        if (enumerable != null)
        {
            // Other enumerables yield their first item, or null when empty, without checking for
            // more items.
            foreach (object item in enumerable)
            {
                return item;
            }
            return default(object);
        }
        return value;
    }

    public virtual bool AsBoolean(EvaluationContext2 context)
    {
        return ValueConversions.ToBoolean(GetScalarValue(context), context);
    }

    public virtual double AsNumber(EvaluationContext2 context)
    {
        return ValueConversions.ToNumber(GetScalarValue(context), context);
    }

    public virtual global::System.DateTime AsDateTime(EvaluationContext2 context)
    {
        // The converted value is rounded to whole milliseconds before it is returned.
        return ValueConversions.RoundToMilliseconds(ValueConversions.ToDateTime(GetScalarValue(context), context));
    }

    public virtual string AsText(EvaluationContext2 context)
    {
        return ValueConversions.ToText(GetScalarValue(context), context);
    }

    public virtual CompiledNode AsEnumerable(EvaluationContext2 context)
    {
        // Uses the raw value, not the scalar. Rectangular and jagged arrays are wrapped directly,
        // strings are kept out of the enumerable branch so text stays one value, and anything else
        // becomes a one-value ObjectMatrix.
        object value = GetRawValue(context);
        CompiledNode node = value as CompiledNode;
        if (node != null)
        {
            return node;
        }
        object[,] matrix = value as object[,];
        if (matrix != null)
        {
            return new ObjectMatrix(matrix);
        }
        object[][] jagged = value as object[][];
        if (jagged != null)
        {
            return new ObjectMatrix(jagged);
        }
        global::System.Collections.IEnumerable enumerable = value as global::System.Collections.IEnumerable;
        if (enumerable != null && !(enumerable is string))
        {
            // The enumerable is walked once here and its items copied into an array for the
            // ObjectMatrix.
            global::System.Collections.Generic.List<object> items = new global::System.Collections.Generic.List<object>();
            foreach (object item in enumerable)
            {
                items.Add(item);
            }
            return new ObjectMatrix(items.ToArray());
        }
        return new ObjectMatrix(value);
    }

    public virtual T As<T>() where T: DataValue
    {
        // A plain cast that throws InvalidCastException when this value is not a T.
        return (T)(object)this;
    }
}
internal static class FunctionRegistrar
{
    public static void RegisterFunctions(LocalizedKeyRegistry registry)
    {
        // Each function takes 1 to 255 arguments and is named by a resource string. All three use
        // FunctionFlags.Default and pass no extra string.
        registry.AddEntry(ResourceStrings.GetString(-1865329095), 1, 255, new CustomFunction(EvaluateConcat), FunctionFlags.Default, default(string));
        registry.AddEntry(ResourceStrings.GetString(-1865329109), 1, 255, new CustomFunction(EvaluateCount), FunctionFlags.Default, default(string));
        registry.AddEntry(ResourceStrings.GetString(-1865329121), 1, 255, new CustomFunction(EvaluateProduct), FunctionFlags.Default, default(string));
    }

    public static object EvaluateConcat(global::System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context)
    {
        // Flattens the arguments with the same flag as the other two functions, then joins the
        // flattened values with ValueFlattener.Join.
        return ValueFlattener.Join(ValueFlattener.Flatten(arguments, context, true));
    }

    public static object EvaluateCount(global::System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context)
    {
        // The result is the length of the flattened list, so one argument that flattens to several
        // values counts once per value.
        return ValueFlattener.Flatten(arguments, context, true).Count;
    }

    public static object EvaluateProduct(global::System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context)
    {
        global::System.Collections.Generic.IList<double> values = ValueFlattener.Flatten(arguments, context, true);
        // Starts at 1, so a flattened list with no values gives 1; the values 2, 3 and 4 give 24.
        double product = 1d;
        foreach (double value in values)
        {
            product *= value;
        }
        return product;
    }
}
