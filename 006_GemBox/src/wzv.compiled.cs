internal sealed class JpegEncoder : EncoderBase2, IPageMetrics
{
    private CompressionMode2? density;

    private ColorProfile2 profile;

    private bool enabled;

    /// <summary>
    /// The defaults here apply until the matching setters are called.
    /// </summary>
    private int quality = 75;

    private CompressionLevel2 compressionLevel = CompressionLevel2.Level4;

    private bool progressive = true;

    private int horizontalScale = 1;

    private int brightness = 50;

    private int contrast = 60;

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
        // A new dispatcher is built for each call, using the configuration taken from the image
        // being encoded.
        AsyncStreamCopy.Encode<TPixel>(new EncoderDispatcher(this, DocumentExtensions.GetConfiguration(image)), image, stream);
    }

    public global::System.Threading.Tasks.Task EncodeAsync<TPixel>(Image<TPixel> image, global::System.IO.Stream stream, global::System.Threading.CancellationToken cancellationToken) where TPixel: unmanaged, IPixel<TPixel>
    {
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
    /// Each channel is clamped to the unit range, and conversion always succeeds.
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
        switch (index)
        {
            case 0:
                return ResourceStrings.GetString(-1865254511);
            case 1:
                return ResourceStrings.GetString(-1865251477);
            case 2:
                return ResourceStrings.GetString(-1865252688);
            // Any index outside 0 to 2 gives an empty name.
            default:
                return string.Empty;
        }
    }

    internal override void WriteRgbPixel(ColorPainter painter, bool isStroke, bool isOverprint, ColorComponents components)
    {
        // Named components are written as black, regardless of their channel values.
        if (components.IsNamed())
        {
            painter.WriteRgbPixel(0d, 0d, 0d);
            return;
        }
        painter.WriteRgbPixel(components[0], components[1], components[2]);
    }

    internal override void WriteRgbPixelScaled(ColorPainter painter, bool isStroke, bool isOverprint, ColorComponents components)
    {
        if (components.IsNamed())
        {
            painter.WriteRgbPixelScaled(0d, 0d, 0d);
            return;
        }
        painter.WriteRgbPixelScaled(components[0], components[1], components[2]);
    }

    static DeviceRgbColorSpace()
    {
        // This is the only instance, because the constructor is private.
        DeviceRgbColorSpace.Instance = new DeviceRgbColorSpace();
    }

    private DeviceRgbColorSpace()
    {
        this.colorSpace = EnumConverter.ToName<ColorSpaceKind>(ColorSpaceKind.DeviceRGB);
    }
}
internal sealed class FileStreamSource : StreamResourceBase
{
    private readonly string resourcePath;

    internal FileStreamSource(AssemblyResolver resolver, AssemblyKey key, string resourcePath) : base(resolver, key)
    {
        this.resourcePath = resourcePath;
    }

    private string GetRootNamespace()
    {
        string rootNamespace = CultureSource.GetDefaultNamespace();
        // When the culture source has no default namespace, the provider's assembly key supplies
        // it instead.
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
        return global::System.IO.Path.GetExtension(resourcePath);
    }

    internal override global::System.IO.Stream OpenStream()
    {
        global::System.IO.Stream stream = default(global::System.IO.Stream);
        AssemblyResolution resolution = CultureProvider.ResolveFor(CultureSource, default(global::System.Reflection.Assembly));
        if (resolution != default(AssemblyResolution))
        {
            try
            {
                stream = resolution.OpenResource(resourcePath);
            }
            catch (global::System.IO.IOException exception)
            {
                // Only a missing or unloadable resource is treated as "not found". Every other
                // IOException propagates unchanged.
                if (!(exception is global::System.IO.FileNotFoundException) && !(exception is global::System.IO.FileLoadException))
                {
                    throw;
                }
            }
        }
        // A null resolution and a swallowed exception both end here as a single IOException that
        // names the resource path.
        return stream ?? throw new global::System.IO.IOException(ErrorMessages.ResourceNotFound(resourcePath));
    }

    internal static string ToResourcePath(string path, string rootNamespace)
    {
        // The root namespace plus the following separator is stripped only when the path starts
        // with that namespace. Dots before the final dot then become folder slashes, and the
        // extension dot is kept.
        int prefixLength = path.StartsWith(rootNamespace, global::System.StringComparison.Ordinal) ? rootNamespace.Length + 1 : 0;
        // For example, "Root.Folder.Sub.file.png" with root "Root" gives prefix 5 and folder
        // length 20 - 5 = 15, and the result is "Folder/Sub/file.png".
        int folderLength = path.LastIndexOf('.') - prefixLength;
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder(path);
        builder.Remove(0, prefixLength);
        // When the path has no dot at all, LastIndexOf returns -1, the length goes negative, and
        // nothing is replaced.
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
        return source.FullTitle() + ResourceStrings.GetString(-1865220374) + GetBaseName();
    }

    public FontCollection2 GetFontSource()
    {
        return source.GetFonts();
    }

    public ResourceEntry AsFontFile()
    {
        return this.source as ResourceEntry;
    }

    public ResourceEntry ResolveFontFile()
    {
        // Vertical keys never resolve to a font file.
        if (IsVertical())
        {
            return default(ResourceEntry);
        }
        // The lookup result is cached only when it is found. A miss leaves the field null, so the
        // next call repeats the lookup.
        if (resolvedFontFile == default(ResourceEntry))
        {
            GetFontSource().GetFiles().TryGetValue(GetVariantName(source.GetName(), GetVariant(), IsVertical()), out resolvedFontFile);
        }
        return resolvedFontFile;
    }

    internal string GetKey()
    {
        string key = BuildKey(source.GetName(), GetFamilyName(), GetVariant(), IsVertical());
        if (IsVertical())
        {
            // Vertical keys also carry the base name, so two vertical keys that differ only by
            // base name stay distinct.
            key = key + ResourceStrings.GetString(-1865225875) + GetBaseName();
        }
        return key;
    }

    internal static string BuildKey(string name, string familyName, string variant, bool isVertical)
    {
        return familyName + ResourceStrings.GetString(-1865225875) + GetVariantName(name, variant, isVertical) + ResourceStrings.GetString(-1865225875) + (isVertical ? ResourceStrings.GetString(-1865391982) : ResourceStrings.GetString(-1865083547));
    }

    private static string GetVariantName(string name, string variant, bool isVertical)
    {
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
        return new FontKey4(source, GetBaseName(), GetFamilyName(), GetVariant(), IsVertical());
    }

    public bool IsSameAs(FontKey4 other)
    {
        // Equality here ignores the base name and the source.
        return (object)this == (object)other || other != default(FontKey4) && GetVariant() == other.GetVariant() && GetFamilyName() == other.GetFamilyName() && IsVertical() == other.IsVertical();
    }

    public override string ToString()
    {
        return string.Format(default(global::System.IFormatProvider), ResourceStrings.GetString(-1865086229), new object[] { GetBaseName(), GetFamilyName(), GetVariant(), IsVertical() });
    }

    public static FontKey4 Create(string familyName, string variant, bool isVertical, string baseName)
    {
        // Keys made here have no source document.
        FontKey4 key = new FontKey4(familyName, variant, isVertical);
        key.SetBaseName(baseName);
        return key;
    }
}
internal abstract class DataValue
{
    public abstract FormulaTokenKind GetTokenKind();

    internal abstract void Format(global::System.Text.StringBuilder builder, bool isNested, bool invariant, EvaluationContext2 context);

    public abstract object GetRawValue(EvaluationContext2 context);

    public abstract DataValue Evaluate(EvaluationContext2 context);

    public abstract global::System.Collections.Generic.IEnumerable<DataValue> GetChildren();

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
        // ToString always formats with invariant settings and no evaluation context.
        return Format(true);
    }

    public string Format(bool invariant)
    {
        return Format(invariant, default(EvaluationContext2));
    }

    public string Format(bool invariant, EvaluationContext2 context)
    {
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
        Format(builder, false, invariant, context);
        return builder.ToString();
    }

    public int CompareTo(DataValue other, EvaluationContext2 context)
    {
        return CompareValues(GetScalarValue(context), other.GetScalarValue(context), context);
    }

    public static int CompareValues(object first, object second, EvaluationContext2 context)
    {
        global::System.IComparable left = first as global::System.IComparable;
        global::System.IComparable right = second as global::System.IComparable;
        // Two values that cannot be compared count as equal.
        if (left == default(global::System.IComparable) && right == default(global::System.IComparable))
        {
            return 0;
        }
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
        // Values of different types are compared only if no listed pair forbids it. Otherwise the
        // narrower numeric side is converted to the wider type, or the right side is converted to
        // the left type.
        if (leftType != rightType)
        {
            if (!AreComparable(leftType, rightType))
            {
                // For a forbidden pair, the first type of the pair sorts first. For example, int
                // against string returns -1 and string against int returns 1, so numbers order
                // before text.
                return CompareIncompatible(leftType, rightType);
            }
            try
            {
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
                // If conversion fails against a string, the left side is compared as its text
                // instead. Any failure against a non-string is rethrown.
                if (right.GetType() != typeof(string))
                {
                    throw;
                }
                left = left.ToString();
                leftType = left.GetType();
            }
        }
        // Strings compare ordinally and ignore case, so "abc" and "ABC" are equal here.
        if (leftType == typeof(string))
        {
            return global::System.StringComparer.OrdinalIgnoreCase.Compare((object)left, (object)right);
        }
        return left.CompareTo((object)right);
    }

    private static bool AreComparable(global::System.Type leftType, global::System.Type rightType)
    {
        // Both orders of the pair are checked, so the list needs each pair only once.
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
        // A string is returned whole before the IEnumerable check; otherwise it would be reduced
        // to its first character.
        if (value is string)
        {
            return value;
        }
        CompiledNode node = value as CompiledNode;
        if (node != null)
        {
            using (global::System.Collections.Generic.IEnumerator<object> enumerator = node.GetEnumerator())
            {
                // A CompiledNode with no items yields null, and one with more than one item
                // throws. Only a single item counts as a scalar.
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
            // Other sequences yield only their first item, or null when empty; the remaining items
            // are ignored.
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
        return ValueConversions.RoundToMilliseconds(ValueConversions.ToDateTime(GetScalarValue(context), context));
    }

    public virtual string AsText(EvaluationContext2 context)
    {
        return ValueConversions.ToText(GetScalarValue(context), context);
    }

    public virtual CompiledNode AsEnumerable(EvaluationContext2 context)
    {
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
        // Strings are kept as one value instead of being split into characters.
        if (enumerable != null && !(enumerable is string))
        {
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
        return (T)(object)this;
    }
}
internal static class NumeralFormatter
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly global::System.Collections.Generic.IList<global::System.Collections.Generic.KeyValuePair<int, string>> RomanNumerals = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<int, string>>((global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<int, string>>)new global::System.Collections.Generic.Dictionary<int, string> { { 1000, ResourceStrings.GetString(-1865225350) }, { 900, ResourceStrings.GetString(-1865412660) }, { 500, ResourceStrings.GetString(-1865223131) }, { 400, ResourceStrings.GetString(-1865413069) }, { 100, ResourceStrings.GetString(-1865222696) }, { 90, ResourceStrings.GetString(-1865413062) }, { 50, ResourceStrings.GetString(-1865225443) }, { 40, ResourceStrings.GetString(-1865413087) }, { 10, ResourceStrings.GetString(-1865225479) }, { 9, ResourceStrings.GetString(-1865413080) }, { 5, ResourceStrings.GetString(-1865225537) }, { 4, ResourceStrings.GetString(-1865413089) }, { 1, ResourceStrings.GetString(-1865222922) } }).ToArray();

    private static readonly char[] Symbols = new char[] { '*', '†', '‡', '§' };

    private static readonly global::System.Collections.Generic.IDictionary<int, string> ChineseDigits = new global::System.Collections.Generic.Dictionary<int, string> { { 0, ResourceStrings.GetString(-1864961876) }, { 1, ResourceStrings.GetString(-1864961901) }, { 2, ResourceStrings.GetString(-1864961894) }, { 3, ResourceStrings.GetString(-1864961919) }, { 4, ResourceStrings.GetString(-1864961912) }, { 5, ResourceStrings.GetString(-1864961793) }, { 6, ResourceStrings.GetString(-1864961818) }, { 7, ResourceStrings.GetString(-1864961811) }, { 8, ResourceStrings.GetString(-1864961836) }, { 9, ResourceStrings.GetString(-1864961829) }, { 10, ResourceStrings.GetString(-1864961854) }, { 100, ResourceStrings.GetString(-1864961847) }, { 1000, ResourceStrings.GetString(-1864960208) }, { 10000, ResourceStrings.GetString(-1864960217) }, { 100000, ResourceStrings.GetString(-1864960210) }, { 1000000, ResourceStrings.GetString(-1864960237) }, { 10000000, ResourceStrings.GetString(-1864960232) }, { 100000000, ResourceStrings.GetString(-1864960243) }, { 1000000000, ResourceStrings.GetString(-1864960140) } };

    private static readonly global::System.Collections.Generic.IDictionary<int, string> ChineseShortDigits = new global::System.Collections.Generic.Dictionary<int, string> { { 0, ResourceStrings.GetString(-1864960135) }, { 1, ResourceStrings.GetString(-1864961901) }, { 2, ResourceStrings.GetString(-1864961894) }, { 3, ResourceStrings.GetString(-1864961919) }, { 4, ResourceStrings.GetString(-1864961912) }, { 5, ResourceStrings.GetString(-1864961793) }, { 6, ResourceStrings.GetString(-1864961818) }, { 7, ResourceStrings.GetString(-1864961811) }, { 8, ResourceStrings.GetString(-1864961836) }, { 9, ResourceStrings.GetString(-1864961829) }, { 10, ResourceStrings.GetString(-1864961854) } };

    private static readonly global::System.Collections.Generic.IDictionary<int, string> ChineseFinancialDigits = new global::System.Collections.Generic.Dictionary<int, string> { { 0, ResourceStrings.GetString(-1864961876) }, { 1, ResourceStrings.GetString(-1864961901) }, { 2, ResourceStrings.GetString(-1864961894) }, { 3, ResourceStrings.GetString(-1864961919) }, { 4, ResourceStrings.GetString(-1864961912) }, { 5, ResourceStrings.GetString(-1864961793) }, { 6, ResourceStrings.GetString(-1864961818) }, { 7, ResourceStrings.GetString(-1864961811) }, { 8, ResourceStrings.GetString(-1864961836) }, { 9, ResourceStrings.GetString(-1864961829) }, { 10, ResourceStrings.GetString(-1864961854) }, { 100, ResourceStrings.GetString(-1864961847) }, { 1000, ResourceStrings.GetString(-1864960208) }, { 10000, ResourceStrings.GetString(-1864960217) }, { 100000000, ResourceStrings.GetString(-1864960160) } };

    public static string FormatInteger(int number, string format)
    {
        return number.ToString(format, (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatWithDefault(int number, string format)
    {
        return number.ToString(string.IsNullOrEmpty(format) ? ResourceStrings.GetString(-1865220398) : format, (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string ToRoman(int number)
    {
        // Values beyond ±32768 are written as plain invariant decimals rather than numerals, and
        // zero gives an empty string; ToAlphabetic and ToSymbolic use the same rules.
        if (global::System.Math.Abs(number) > 32768)
        {
            return number.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        }
        if (number == 0)
        {
            return string.Empty;
        }
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
        if (number < 0)
        {
            builder.Append('-');
        }
        number = global::System.Math.Abs(number);
        // The table is walked greedily from the largest value down, so its descending order
        // matters. For example, 1994 is built as 1000 + 900 + 90 + 4, which gives four pieces of
        // text.
        for (int i = 0; i < RomanNumerals.Count; i++)
        {
            for (global::System.Collections.Generic.KeyValuePair<int, string> numeral = RomanNumerals[i]; number >= numeral.Key; number -= numeral.Key)
            {
                builder.Append(numeral.Value);
            }
        }
        return builder.ToString();
    }

    public static string ToAlphabetic(int number, bool upperCase)
    {
        if (global::System.Math.Abs(number) > 32768)
        {
            return number.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        }
        if (number == 0)
        {
            return string.Empty;
        }
        string result = string.Empty;
        if (number < 0)
        {
            result += ResourceStrings.GetString(-1865220544);
        }
        // The value is shifted to a zero-based index. The letter cycles every 26 values and
        // repeats once for each completed cycle. For example, 28 gives index 27, letter offset 1
        // and two repeats, so the result is "bb" in lower case.
        number = global::System.Math.Abs(number) - 1;
        char letter = (char)((upperCase ? 65 : 97) + number % 26);
        for (int i = 0; i <= number / 26; i++)
        {
            result += letter.ToString();
        }
        return result.ToString();
    }

    public static string ToSymbolic(int number)
    {
        if (global::System.Math.Abs(number) > 32768)
        {
            return number.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        }
        if (number == 0)
        {
            return string.Empty;
        }
        // The sign is dropped here, so -6 and 6 give the same output. Index 5 picks Symbols[1] and
        // repeats it 5 / 4 + 1 = 2 times, giving "††".
        number = global::System.Math.Abs(number) - 1;
        string result = string.Empty;
        char symbol = Symbols[number % 4];
        for (int i = 0; i <= number / 4; i++)
        {
            result += symbol.ToString();
        }
        return result.ToString();
    }

    public static string ToChinese(int number)
    {
        if (number == 0)
        {
            return ChineseDigits[0].ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        }
        global::System.Collections.Generic.List<int> digits = global::System.Linq.Enumerable.ToList<int>(global::System.Linq.Enumerable.Select<char, int>((global::System.Collections.Generic.IEnumerable<char>)number.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture), new global::System.Func<char, int>(delegate(char ch)
        {
            return int.Parse(ch.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture), (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        })));
        global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
        // Each digit is paired with its place value. A digit of 1 is written only in the units
        // place, and zero digits write nothing. For example, 215 writes the digit 2 and the
        // hundreds unit, then only the tens unit, then 5.
        for (int i = 0; i < digits.Count; i++)
        {
            int digit = digits[i];
            // ChineseDigits has place values up to 1000000000, which covers every digit position
            // of a positive int.
            int unit = (int)global::System.Math.Pow(10d, (double)(digits.Count - 1 - i));
            if (digit > 1 || (digit == 1 && unit == 1))
            {
                builder.Append(ChineseDigits[digit]);
            }
            if (unit > 1 && digit != 0)
            {
                builder.Append(ChineseDigits[unit]);
            }
        }
        return builder.ToString();
    }

    public static string ToChineseShort(int number)
    {
        // Numbers up to 10 are looked up directly in the table.
        if (number <= 10)
        {
            return ChineseShortDigits[number].ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        }
        // For two-digit numbers, a leading 1 is dropped and a trailing 0 is omitted. For example,
        // 15 becomes ten followed by five, and 20 becomes two followed by ten.
        if (number < 100)
        {
            return (number / 10 == 1 ? string.Empty : ChineseShortDigits[number / 10]) + ChineseShortDigits[10] + (number % 10 == 0 ? string.Empty : ChineseShortDigits[number % 10]);
        }
        string result = string.Empty;
        // From 100 up, digits are written one by one without place units, so 105 becomes one,
        // zero, five.
        for (; number > 0; number /= 10)
        {
            result = ChineseShortDigits[number % 10] + result;
        }
        return result;
    }

    public static string ToChineseFinancial(int number)
    {
        if (number == 0)
        {
            return ResourceStrings.GetString(-1864960135);
        }
        string result = string.Empty;
        // Only units of 10000 and above are used here, taken from the largest down by reversing
        // the table's enumeration order. A unit that does not fit adds one zero, but only after
        // something has already been written.
        foreach (global::System.Collections.Generic.KeyValuePair<int, string> unit in global::System.Linq.Enumerable.Where<global::System.Collections.Generic.KeyValuePair<int, string>>(global::System.Linq.Enumerable.Reverse<global::System.Collections.Generic.KeyValuePair<int, string>>((global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<int, string>>)ChineseFinancialDigits), new global::System.Func<global::System.Collections.Generic.KeyValuePair<int, string>, bool>(delegate(global::System.Collections.Generic.KeyValuePair<int, string> entry)
        {
            return entry.Key >= 10000;
        })))
        {
            if (number >= unit.Key)
            {
                // For example, with 12345 the 100000000 unit is skipped without a zero because
                // nothing has been written yet. The 10000 unit writes the group for 1 and leaves
                // 2345, which is written by ToChineseGroup below.
                result = result + ToChineseGroup(number / unit.Key) + unit.Value;
                number %= unit.Key;
            }
            else if (result.Length > 0)
            {
                result += ChineseFinancialDigits[0];
            }
        }
        result += ToChineseGroup(number);
        // A zero followed by the matched text is collapsed into a single zero. After that, zeros
        // at either end are trimmed.
        result = global::System.Text.RegularExpressions.Regex.Replace(result, ChineseFinancialDigits[0] + ResourceStrings.GetString(-1865220968), ChineseFinancialDigits[0]);
        result = result.Trim(new char[] { '零' });
        return result;
    }

    private static string ToChineseGroup(int number)
    {
        // Callers must pass a value below 10000. Larger values are split off by ToChineseFinancial
        // before this is called.
        if (number >= 10000)
        {
            throw new global::System.InvalidOperationException();
        }
        if (number == 0)
        {
            return string.Empty;
        }
        global::System.Collections.Generic.List<int> digits = global::System.Linq.Enumerable.ToList<int>(global::System.Linq.Enumerable.Select<char, int>((global::System.Collections.Generic.IEnumerable<char>)number.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture), new global::System.Func<char, int>(delegate(char ch)
        {
            return int.Parse(ch.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture), (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        })));
        // The group is padded to four digits so that each position maps to 1000, 100, 10 or 1.
        // Zero digits get no unit, and the last position never gets one.
        while (digits.Count < 4)
        {
            digits.Insert(0, 0);
        }
        string result = string.Empty;
        for (int i = 0; i < digits.Count; i++)
        {
            int digit = digits[i];
            string digitText = ChineseFinancialDigits[digit];
            string unitText = (digit == 0 || i == digits.Count - 1) ? string.Empty : ChineseFinancialDigits[(int)global::System.Math.Pow(10d, (double)(digits.Count - 1 - i))];
            result = result + digitText + unitText;
        }
        // Trailing zeros are removed. Inner zeros stay, so 2005 keeps the two zeros between the 2
        // with its thousand unit and the 5.
        result = result.TrimEnd(new char[] { '零' });
        return result;
    }

    public static string ToCircledNumber(int number)
    {
        // Only 1 to 20 have circled forms. For those, 1 maps to character 9312 and 20 maps to
        // 9331. Any other value is written as a plain invariant decimal.
        if (number < 1 || number > 20)
        {
            return number.ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        }
        return global::System.Convert.ToChar(9312 + number - 1).ToString((global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
    }
}
internal static class FunctionRegistrar
{
    public static void RegisterFunctions(LocalizedKeyRegistry registry)
    {
        // Each function takes between 1 and 255 arguments, and the arguments are flattened before
        // use.
        registry.AddEntry(ResourceStrings.GetString(-1865329095), 1, 255, new CustomFunction(EvaluateConcat), FunctionFlags.Default, default(string));
        registry.AddEntry(ResourceStrings.GetString(-1865329109), 1, 255, new CustomFunction(EvaluateCount), FunctionFlags.Default, default(string));
        registry.AddEntry(ResourceStrings.GetString(-1865329121), 1, 255, new CustomFunction(EvaluateProduct), FunctionFlags.Default, default(string));
    }

    public static object EvaluateConcat(global::System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context)
    {
        return ValueFlattener.Join(ValueFlattener.Flatten(arguments, context, true));
    }

    public static object EvaluateCount(global::System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context)
    {
        // The result counts the values left after flattening, not the number of arguments passed.
        return ValueFlattener.Flatten(arguments, context, true).Count;
    }

    public static object EvaluateProduct(global::System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context)
    {
        global::System.Collections.Generic.IList<double> values = ValueFlattener.Flatten(arguments, context, true);
        // The product starts at 1, so an empty flattened list returns 1.
        double product = 1d;
        foreach (double value in values)
        {
            product *= value;
        }
        return product;
    }
}
