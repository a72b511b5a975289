/// <summary>
/// Groups independent helpers for the imaging and font code. They read fixed-order metrics from a
/// big-endian font table, convert L*a*b* colours, work out block payload ranges, and build and
/// parse package-scheme URIs. They also store path segments compactly and serve WPF glyph typefaces
/// from an in-memory package. The types do not share state. TemporaryFontPackage names its package
/// through UriHelper.CreatePackageUri and keeps its own static counter. The other types are small
/// factory, settings, extension and filter adapters.
/// </summary>
internal sealed class FontTableHeader : ResourceBase {
    private readonly short unitsPerEm;
    private readonly short ascender;
    private readonly short descender;
    private readonly short lineGap;
    private readonly short advanceWidthMax;
    private readonly short minLeftSideBearing;
    private readonly short minRightSideBearing;
    private readonly short xMaxExtent;
    private readonly short caretSlopeRise;
    private readonly short caretSlopeRun;
    private readonly ushort glyphCount;
    public FontTableHeader(short unitsPerEm, short ascender, short descender, short lineGap, short advanceWidthMax, short minLeftSideBearing, short minRightSideBearing, short xMaxExtent, short caretSlopeRise, short caretSlopeRun, ushort glyphCount) {
        this.unitsPerEm = unitsPerEm;
        this.ascender = ascender;
        this.descender = descender;
        this.lineGap = lineGap;
        this.advanceWidthMax = advanceWidthMax;
        this.minLeftSideBearing = minLeftSideBearing;
        this.minRightSideBearing = minRightSideBearing;
        this.xMaxExtent = xMaxExtent;
        this.caretSlopeRise = caretSlopeRise;
        this.caretSlopeRun = caretSlopeRun;
        this.glyphCount = glyphCount;
    }
    public short UnitsPerEm() {
        return unitsPerEm;
    }
    public short Ascender() {
        return ascender;
    }
    public short Descender() {
        return descender;
    }
    public short LineGap() {
        return lineGap;
    }
    public short AdvanceWidthMax() {
        return advanceWidthMax;
    }
    public short MinLeftSideBearing() {
        return minLeftSideBearing;
    }
    public short MinRightSideBearing() {
        return minRightSideBearing;
    }
    public short XMaxExtent() {
        return xMaxExtent;
    }
    public short CaretSlopeRise() {
        return caretSlopeRise;
    }
    public short CaretSlopeRun() {
        return caretSlopeRun;
    }
    public ushort GlyphCount() {
        return glyphCount;
    }
    /// <summary>
    /// Returns null when the font has no such table, so callers must handle a missing header. The
    /// table reader is disposed whether parsing returns or throws.
    /// </summary>
    public static FontTableHeader ReadHeader(FontReader fontReader) {
        BigEndianReader tableReader;
        if (!fontReader.TryOpenTable(StringResources.GetString(1104322258), out tableReader)) {
            return null;
        }
        using (tableReader) {
            return ReadHeader(tableReader);
        }
    }
    /// <summary>
    /// Fields are read strictly in stream order, so the reader must be positioned at the start of
    /// the table.
    /// </summary>
    public static FontTableHeader ReadHeader(BigEndianReader reader) {
        // The two leading unsigned values are read only to move past them and are then discarded.
        reader.anfz();
        reader.anfz();
        short unitsPerEm = reader.anfs();
        short ascender = reader.anfs();
        short descender = reader.anfs();
        short lineGap = reader.anfs();
        short advanceWidthMax = reader.anfs();
        short minLeftSideBearing = reader.anfs();
        short minRightSideBearing = reader.anfs();
        short xMaxExtent = reader.anfs();
        short caretSlopeRise = reader.anfs();
        short caretSlopeRun = reader.anfs();
        // The four signed values after caretSlopeRun are read and thrown away.
        reader.anfs();
        reader.anfs();
        reader.anfs();
        reader.anfs();
        // This value must be zero. Any other value rejects the whole table, and the value is put
        // into the exception message together with the table tag.
        short num = reader.anfs();
        if (num != 0)
            throw new InvalidTableException($"{StringResources.GetString(1104315244)}{num}", StringResources.GetString(1104322258));
        // The last unsigned value becomes the glyph count; nothing after it is read.
        ushort glyphCount = reader.anfz();
        return new FontTableHeader(unitsPerEm, ascender, descender, lineGap, advanceWidthMax, minLeftSideBearing, minRightSideBearing, xMaxExtent, caretSlopeRise, caretSlopeRun, glyphCount);
    }
}
/// <summary>
/// Turns L*a*b* triples into XYZ scaled by the reference white. The result then passes through the
/// Transform2 built from that white and the optional xyz argument.
/// </summary>
internal sealed class LabConverter : TransformFactory {
    private readonly Vector3 referenceWhite;
    /// <summary>
    /// Read only by ApplyMatrices, which uses indexes 0 to 2, so the array needs at least three
    /// entries there.
    /// </summary>
    private readonly ComponentScale[] matrices;
    private readonly Transform2 transform;
    public LabConverter(Vector3 referenceWhite, Vector3? xyz, ComponentScale[] d50Array) {
        this.referenceWhite = referenceWhite;
        matrices = d50Array;
        transform = Transform2.fgg(referenceWhite, xyz);
    }
    public void ApplyMatrices(ref Vector3 xyz) {
        xyz.aeom(matrices[0], matrices[1], matrices[2]);
    }
    /// <summary>
    /// Lightness sets the middle value; a raises the first value above it and b lowers the third
    /// below it. Each of the three is expanded by InverseCompand and multiplied by the matching
    /// component of the reference white.
    /// </summary>
    public override Vector3 Convert(Vector3 vn) {
        double num = (vn.aeoh + 16.0) / 116.0;
        double num2 = num + vn.aeoi / 500.0;
        double num3 = num - vn.aeoj / 200.0;
        // Example: L=100 with a=b=0 gives 1, 1, 1, each cube is 1, and the result equals
        // referenceWhite. L=0 gives about 0.1379, which lands on the linear branch and yields 0.
        vn = new Vector3(referenceWhite.aeoh * InverseCompand(num2), referenceWhite.aeoi * InverseCompand(num), referenceWhite.aeoj * InverseCompand(num3));
        return transform.Convert(vn);
    }
    /// <summary>
    /// src and dest need at least three elements each. src is fully read into a Vector3 before dest
    /// is written, so both may be the same span.
    /// </summary>
    public void Convert(System.Span<double> src, System.Span<double> dest) {
        Vector3 result = Convert(new Vector3(src[0], src[1], src[2]));
        dest[0] = result.aeoh;
        dest[1] = result.aeoi;
        dest[2] = result.aeoj;
    }
    /// <summary>
    /// Below about 0.2069 the cube is replaced by a straight line. At that threshold both branches
    /// give about 0.008856, so the curve has no jump.
    /// </summary>
    private static double InverseCompand(double t) {
        if (t < 0.20689655172413793)
            return 0.12841854934601665 * (t - 0.13793103448275862);
        return t * t * t;
    }
}
/// <summary>
/// CreateInstance builds a fresh TViewModel through the new() constraint; derived factories may
/// override it.
/// </summary>
internal abstract class InstanceFactory<TModel, TViewModel> : cfo<TModel>, ajl<TModel, TViewModel>, drl<TModel>, cfi where TModel : class, new() where TViewModel : class, new() {
    public virtual TViewModel CreateInstance() {
        return new TViewModel();
    }
}
/// <summary>
/// Immutable description of a block located relative to a header offset. Mode selects how
/// ComputeRange derives the payload start and length.
/// </summary>
internal readonly struct DataBlockInfo {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long offset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int mode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly eok info;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long size;
    public DataBlockInfo(long offset, int mode, eok info, long size) {
        this.offset = offset;
        this.mode = mode;
        this.info = info;
        this.size = size;
    }
    public long Offset() {
        return offset;
    }
    public int Mode() {
        return mode;
    }
    public eok Info() {
        return info;
    }
    public long Size() {
        return size;
    }
    /// <summary>
    /// Every branch adds Offset() to headerOffset and then skips a fixed lead of 8 or 16 bytes.
    /// Only the size rule differs between branches.
    /// </summary>
    public void ComputeRange(long headerOffset, System.IO.Stream stream, out long dataOffset, out long dataSize) {
        switch (Mode()) {
        // Mode 0 runs to the end of the stream. Example: headerOffset 100, offset 20 and a stream
        // length of 1000 give an offset of 128 and a size of 872.
        case 0:
            dataOffset = headerOffset + Offset() + 8;
            dataSize = stream.Length - dataOffset;
            break;
        // Mode 1 uses the stored Size, which includes the 16-byte lead. Example: Size 64 leaves 48
        // payload bytes.
        case 1:
            dataOffset = headerOffset + Offset() + 16;
            dataSize = Size() - 16;
            break;
        // Any other mode is itself the block length including the 8-byte lead, and Size() is
        // ignored. Example: mode 48 with headerOffset 100 and offset 20 gives 128 and 40.
        default:
            dataOffset = headerOffset + Offset() + 8;
            dataSize = Mode() - 8;
            break;
        }
    }
    /// <summary>
    /// The mode is appended only when positive. It is formatted with the invariant culture so the
    /// text does not change with the current locale.
    /// </summary>
    public override string ToString() {
        string text = Info().ToString() + StringResources.GetString(1104380155) + ep.gdu<eok>(Info()) + StringResources.GetString(1104334907);
        if (Mode() > 0)
            text = text + StringResources.GetString(1104354279) + Mode().ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        return text;
    }
}
/// <summary>
/// Mutable holder. Both DPI values start at 96, and the colour profile stays null until
/// SetColorProfile is called.
/// </summary>
internal sealed class ResolutionSettings {
    private double dpiX;
    private double dpiY;
    private ColorTable colorProfile;
    public ResolutionSettings() {
        SetDpiX(96.0);
        SetDpiY(96.0);
    }
    public double DpiX() {
        return dpiX;
    }
    public void SetDpiX(double value) {
        dpiX = value;
    }
    public double DpiY() {
        return dpiY;
    }
    public void SetDpiY(double value) {
        dpiY = value;
    }
    public ColorTable ColorProfile() {
        return colorProfile;
    }
    public void SetColorProfile(ColorTable value) {
        colorProfile = value;
    }
}
/// <summary>
/// Both overloads pass a new bar built with 1f; the second also forwards the placement unchanged.
/// </summary>
internal static class ElementExtensions {
    public static Element3 ApplyDefault(this Element3 element) {
        return element.__n008d837d91db9d0538987f45((IEffect)new bar(1f));
    }
    public static Element3 ApplyDefault(this Element3 element, Placement placement) {
        return element.__n008d837d91db9d0538987f45((IEffect)new bar(1f), placement);
    }
}
/// <summary>
/// Passes null to the app base constructor and sets nothing else.
/// </summary>
internal sealed class EmptyApplication : app {
    public EmptyApplication() : base(null) {
    }
}
/// <summary>
/// Maps between file URIs, package-scheme URIs and part names. Package names travel in the URI
/// authority, so slashes become commas on the way in and turn back into slashes on the way out.
/// </summary>
internal static class UriHelper {
    /// <summary>
    /// Built through CreateBaseUri, which makes sure the package scheme is registered before the
    /// string is parsed.
    /// </summary>
    private static readonly System.Uri baseUri = CreateBaseUri();
    private static readonly char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
    /// <summary>
    /// '%' comes first, so percent signs already in a name are escaped before the other characters
    /// bring in new %XX sequences. Otherwise those new escapes would be escaped a second time.
    /// </summary>
    private static readonly char[] reservedChars = new char[4] {
        '%',
        '@',
        ',',
        '?'
    };
    internal static void EnsureSchemeRegistered() {
        try {
            // Running PackUriHelper's static constructor first lets that library's own scheme
            // registration happen. The generic parser below is then added only if the scheme is
            // still unknown.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.IO.Packaging.PackUriHelper).TypeHandle);
            // The fallback parser uses generic authority syntax, and -1 means the scheme has no
            // default port.
            if (!System.UriParser.IsKnownScheme(StringResources.GetString(1104351026)))
                System.UriParser.Register((System.UriParser)new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), StringResources.GetString(1104351026), -1);
        } catch (System.InvalidOperationException) {
            // Register throws InvalidOperationException when the scheme was registered in the
            // meantime. That case is ignored; the exception is rethrown only if the scheme is
            // still unknown.
            if (!System.UriParser.IsKnownScheme(StringResources.GetString(1104351026)))
                throw;
        }
    }
    private static System.Uri CreateBaseUri() {
        EnsureSchemeRegistered();
        return new System.Uri(StringResources.GetString(1104351015));
    }
    /// <summary>
    /// Both outputs are discarded. Returns true for an absolute file URI, or for a package URI
    /// naming the expected assembly.
    /// </summary>
    internal static bool TryGetFilePath(this System.Uri resourceLocation) {
        bool isFile;
        string resource;
        return resourceLocation.TryGetFilePath(out isFile, out resource);
    }
    internal static bool TryGetFilePath(this System.Uri resourceLocation, out bool isFile, out string resource) {
        // isFile comes only from the first test, so it is true only for file URIs. The resource
        // probe runs only when that test fails, and it overwrites resource.
        return (isFile = resourceLocation.TryGetLocalFile(out resource)) || resourceLocation.TryGetLocalResource(out resource);
    }
    private static bool TryGetLocalFile(this System.Uri resourceLocation, out string urlResource) {
        if (resourceLocation.IsAbsoluteUri && resourceLocation.IsFile) {
            urlResource = resourceLocation.LocalPath;
            return true;
        }
        urlResource = null;
        return false;
    }
    /// <summary>
    /// Needs a package-scheme URI whose unescaped authority equals a fixed assembly name, compared
    /// ignoring case. embeddedResource is still filled in when the name does not match.
    /// </summary>
    private static bool TryGetLocalResource(this System.Uri resourceLocation, out string embeddedResource) {
        string assemblyName;
        return resourceLocation.TryGetPackageParts(out assemblyName, out embeddedResource) && string.Compare(assemblyName, StringResources.GetString(1104351045), System.StringComparison.OrdinalIgnoreCase) == 0;
    }
    /// <summary>
    /// Any other URI, including every relative one, produces two nulls and false.
    /// </summary>
    internal static bool TryGetPackageParts(this System.Uri resourceLocation, out string assemblyName, out string embeddedResource) {
        if (resourceLocation.IsAbsoluteUri && resourceLocation.Scheme == StringResources.GetString(1104351026)) {
            assemblyName = resourceLocation.GetAssemblyName();
            embeddedResource = resourceLocation.GetResourcePath();
            return true;
        }
        assemblyName = null;
        embeddedResource = null;
        return false;
    }
    internal static System.Uri CreatePartUri(string partUriString) {
        return new System.Uri(CombineUriString(baseUri, partUriString, null));
    }
    internal static System.Uri CombineUri(string baseUriString, string target, string fragment) {
        return new System.Uri(CombineUriString(CreatePackageUri(baseUriString), target, fragment));
    }
    /// <summary>
    /// target is first turned into an escaped relative reference and then resolved with standard
    /// relative rules. fragment is appended verbatim to the escaped absolute text, with no '#'
    /// added.
    /// </summary>
    internal static string CombineUriString(System.Uri baseUri, string target, string fragment) {
        if (target != null) {
            target = new System.Uri(target, System.UriKind.Relative).GetComponents(System.UriComponents.SerializationInfoString, System.UriFormat.UriEscaped);
        }
        if (target != null) {
            baseUri = new System.Uri(baseUri, target);
        }
        if (fragment != null) {
            baseUri = new System.Uri(baseUri.GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.UriEscaped) + fragment);
        }
        return baseUri.GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.UriEscaped);
    }
    /// <summary>
    /// Example: "a/b#x" loses its fragment and becomes "a,b". The result is then the scheme string
    /// followed by Uri.SchemeDelimiter and "a,b".
    /// </summary>
    internal static System.Uri CreatePackageUri(string uriString) {
        uriString = EscapePartName(uriString, isForInternal: false);
        uriString = StringResources.GetString(1104351026) + System.Uri.SchemeDelimiter + uriString;
        return new System.Uri(uriString);
    }
    internal static string EscapePartName(string escapedUri, bool isForInternal) {
        int num = escapedUri.IndexOf('#');
        // A '#' at index 0 is left as it is. A later '#' is escaped to %23 for internal names, or
        // cuts the string there otherwise; "a#b" becomes "a%23b" or "a".
        if (num > 0) {
            if (isForInternal) {
                escapedUri = escapedUri.Substring(0, num) + System.Uri.HexEscape('#') + ((num + 1 >= escapedUri.Length) ? string.Empty : escapedUri.Substring(num + 1));
            } else {
                escapedUri = escapedUri.Substring(0, num);
            }
        }
        // Reserved characters are escaped before slashes become commas, so an original comma is
        // already %2C and survives the swap back. Example: "a,b/c" becomes "a%2Cb,c" and
        // UnescapePath returns "a,b/c".
        escapedUri = EscapeReservedChars(escapedUri);
        escapedUri = escapedUri.Replace('/', ',');
        return escapedUri;
    }
    private static string GetAssemblyName(this System.Uri uri) {
        return UnescapePath(uri.GetComponents(System.UriComponents.HostAndPort, System.UriFormat.UriEscaped), isForInternal: false);
    }
    /// <summary>
    /// Reverses EscapePartName: commas become slashes before percent-decoding, so decoded %2C
    /// commas are not turned into slashes.
    /// </summary>
    internal static string UnescapePath(string authority, bool isForInternal) {
        authority = authority.Replace(',', '/');
        authority = System.Uri.UnescapeDataString(authority);
        if (isForInternal) {
            // Only the first occurrence of a fixed marker is decoded. HexUnescape moves num past
            // it, by three characters for a valid %XX and by one otherwise, and the rest of the
            // string is appended after that point.
            int num = authority.IndexOf(StringResources.GetString(1104351091), System.StringComparison.Ordinal);
            if (num >= 0) {
                authority = string.Concat(authority.Substring(0, num), System.Uri.HexUnescape(authority, ref num).ToString(), (num >= authority.Length) ? string.Empty : authority.Substring(num));
            }
        }
        return authority;
    }
    private static string GetResourcePath(this System.Uri uri) {
        // The path is taken with its leading slash and safe-unescaped, then re-escaped through a
        // relative Uri so the result has one consistent escaping.
        string text = new System.Uri(uri.GetComponents(System.UriComponents.Path | System.UriComponents.KeepDelimiter, System.UriFormat.SafeUnescaped), System.UriKind.Relative).GetComponents(System.UriComponents.SerializationInfoString, System.UriFormat.UriEscaped);
        // Both "" and "/" are returned as null rather than as an empty path.
        if (IsEmptyPath(text))
            return null;
        return text;
    }
    private static bool IsEmptyPath(string uriString) {
        if (uriString.Length != 0)
            return uriString.Length == 1 && uriString[0] == '/';
        return true;
    }
    internal static bool IsFile(this System.Uri resourceLocation) {
        return resourceLocation.IsFile;
    }
    internal static bool IsValidPartUri(string uriString) {
        // Null, empty and fragment-only strings count as valid.
        if (string.IsNullOrEmpty(uriString) || uriString[0] == '#')
            return true;
        int num = uriString.IndexOf('#');
        if (num < 0)
            num = uriString.Length;
        // Only the text before the first '#' is checked; the fragment is never examined.
        if (uriString.IndexOfAny(invalidFileNameChars, 0, num) >= 0)
            return false;
        // Each %XX is decoded so that an escaped invalid character is caught as well. A '%'
        // without two hex digits after it decodes to itself and advances by one.
        for (int num2 = uriString.IndexOf('%', 0, num); num2 >= 0; num2 = uriString.IndexOf('%', num2, num - num2)) {
            char c = System.Uri.HexUnescape(uriString, ref num2);
            if (System.Array.IndexOf(invalidFileNameChars, c) >= 0)
                return false;
        }
        // Names made only of dots, optionally followed by whitespace, are rejected. Example: ".."
        // and ". " fail, while ".a" and "..x" pass.
        if (uriString[0] != '.')
            return true;
        int num3 = 1;
        while (num3 < num && uriString[num3] == '.')
            num3++;
        while (num3 < num && char.IsWhiteSpace(uriString[num3]))
            num3++;
        if (num3 == num)
            return false;
        return true;
    }
    internal static System.Uri ResolvePartUri(this System.Uri baseUri, ref string target) {
        // A base URI, when given, must be absolute.
        if (baseUri != null && !baseUri.IsAbsoluteUri)
            throw new System.ArgumentException(StringResources.GetString(1104351077), StringResources.GetString(1104350361));
        System.Uri result;
        // An absolute target must be a file URI. The caller's target is rewritten to its
        // safe-unescaped absolute text, and that URI is returned.
        if (!string.IsNullOrEmpty(target) && System.Uri.TryCreate(target, System.UriKind.Absolute, out result)) {
            if (!result.IsFile())
                throw new System.ArgumentException(StringResources.GetString(1104350338), StringResources.GetString(1104350408));
            target = result.GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.SafeUnescaped);
        } else {
            // A relative or empty target cannot be resolved without a base.
            if (baseUri == null)
                throw new System.ArgumentException(ast.orh(StringResources.GetString(1104350461), StringResources.GetString(1104350435)), StringResources.GetString(1104350224));
            // An empty target becomes a fixed prefix on its own, and a valid part name gets that
            // prefix in front. A name that fails IsValidPartUri is resolved exactly as written.
            if (string.IsNullOrEmpty(target))
                target = StringResources.GetString(1104350213);
            else if (IsValidPartUri(target))
                target = StringResources.GetString(1104350213) + target;
            result = new System.Uri(baseUri, target);
        }
        return result;
    }
    /// <summary>
    /// For a file URI, returns its safe-unescaped absolute text and clears the caller's variable. A
    /// non-file URI gives a fixed string and is left unchanged. Null gives null.
    /// </summary>
    internal static string GetLocalPath(ref System.Uri resourceLocation) {
        if (resourceLocation != null) {
            if (resourceLocation.IsFile()) {
                string result = resourceLocation.GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.SafeUnescaped);
                resourceLocation = null;
                return result;
            }
            return StringResources.GetString(1104350213);
        }
        return null;
    }
    /// <summary>
    /// Works on the fully unescaped path. The result includes the dot, and is empty when the last
    /// segment has no extension.
    /// </summary>
    internal static string GetPartExtension(this System.Uri uri) {
        return System.IO.Path.GetExtension(uri.GetComponents(System.UriComponents.Path, System.UriFormat.Unescaped));
    }
    /// <summary>
    /// Resolves a fixed relative reference against uri using standard relative-URI rules.
    /// </summary>
    internal static System.Uri GetRelationshipsPartUri(this System.Uri uri) {
        return new System.Uri(uri, StringResources.GetString(1104336660));
    }
    /// <summary>
    /// sub must be non-empty. Both the primary and the alternate directory separators count.
    /// </summary>
    internal static bool EndsWithSeparator(string sub) {
        char c = sub[sub.Length - 1];
        if (c != System.IO.Path.DirectorySeparatorChar)
            return c == System.IO.Path.AltDirectorySeparatorChar;
        return true;
    }
    /// <summary>
    /// Two replacements are applied to the name first. Then assemblyName is prefixed with a fixed
    /// separator when present, and a last replacement runs over the whole text, prefix included.
    /// </summary>
    internal static string NormalizeName(string uri, string assemblyName) {
        string text = uri.Replace(StringResources.GetString(1104350220), StringResources.GetString(1104350260)).Replace(StringResources.GetString(1104402673), StringResources.GetString(1104351091));
        if (!string.IsNullOrEmpty(assemblyName))
            text = assemblyName + StringResources.GetString(1104402673) + text;
        return text.Replace(StringResources.GetString(1104334560), StringResources.GetString(1104350270));
    }
    /// <summary>
    /// Each reserved character found is replaced everywhere by its %XX form, in table order.
    /// </summary>
    private static string EscapeReservedChars(string escapedUri) {
        char[] array = reservedChars;
        foreach (char c in array) {
            string text = c.ToString();
            if (escapedUri.Contains(text))
                escapedUri = escapedUri.Replace(text, System.Uri.HexEscape(c));
        }
        return escapedUri;
    }
}
/// <summary>
/// Value-type path segment in one of three forms: a line, a cubic Bézier that carries its own
/// points, or an index into a caller-owned array of ITransformable figures. That array must be the
/// one the index was taken from.
/// </summary>
internal readonly struct PathSegment2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PathSegment2.SegmentData data;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Argument controlPoint2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly cux segmentType;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Argument startPoint;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Argument endPoint;
    /// <summary>
    /// cux.Segment stores index and every other type stores control1. control2 is stored for all
    /// types but is only read for CubicBezier.
    /// </summary>
    private PathSegment2(cux type, Argument begin, Argument control1, Argument control2, Argument end, int index) {
        segmentType = type;
        startPoint = begin;
        data = ((type == cux.Segment) ? new PathSegment2.SegmentData(index) : new PathSegment2.SegmentData(control1));
        controlPoint2 = control2;
        endPoint = end;
    }
    public cux SegmentType() {
        return segmentType;
    }
    public Argument StartPoint() {
        return startPoint;
    }
    public Argument EndPoint() {
        return endPoint;
    }
    public int SegmentIndex() {
        return data.segmentIndex;
    }
    /// <summary>
    /// The -1 index is dropped, because line segments use the control-point side of the union.
    /// </summary>
    public static PathSegment2 CreateLine(Argument begin, Argument end) {
        return new PathSegment2(cux.Line, begin, default(Argument), default(Argument), end, -1);
    }
    public static PathSegment2 CreateCubicBezier(Argument begin, Argument control1, Argument control2, Argument end) {
        return new PathSegment2(cux.CubicBezier, begin, control1, control2, end, -1);
    }
    /// <summary>
    /// Only the figure's end points and its index are kept; the shape itself stays in the array
    /// entry.
    /// </summary>
    public static PathSegment2 CreateFromFigure(ITransformable segment, int index) {
        return new PathSegment2(cux.Segment, segment.FirstPoint(), default(Argument), default(Argument), segment.LastPoint(), index);
    }
    /// <summary>
    /// Figure-backed segments come back unchanged, so the matrix never reaches them. Lines and
    /// curves have every point mapped through Argument.kci.
    /// </summary>
    public PathSegment2 Transform(System.Numerics.Matrix3x2 matrix) {
        switch (SegmentType()) {
        case cux.Line:
            return CreateLine(Argument.kci(StartPoint(), matrix), Argument.kci(EndPoint(), matrix));
        case cux.CubicBezier:
            return CreateCubicBezier(Argument.kci(StartPoint(), matrix), Argument.kci(data.controlPoint1, matrix), Argument.kci(controlPoint2, matrix), Argument.kci(EndPoint(), matrix));
        default:
            return this;
        }
    }
    /// <summary>
    /// Lines add both end points. Curves and figure-backed segments produce their own points,
    /// receiving v along with the collector.
    /// </summary>
    public void Flatten(ITransformable[] segments, float v, ref PointCollector<Argument> points) {
        switch (SegmentType()) {
        case cux.Line:
            points.oax(StartPoint());
            points.oax(EndPoint());
            break;
        case cux.CubicBezier:
            sn.__n4918eab027ad2655c7047b8d(StartPoint(), data.controlPoint1, controlPoint2, EndPoint(), v, ref points);
            break;
        default:
            segments[SegmentIndex()].AppendPoints(ref points, v);
            break;
        }
    }
    /// <summary>
    /// Lines and curves send only the points after the start to the builder, so the builder's
    /// current point must already be the start point. Figure-backed segments render themselves.
    /// </summary>
    public void Render(ITransformable[] segments, VectorPath.PathBuilder consumer) {
        switch (SegmentType()) {
        case cux.Line:
            consumer.LineTo((System.Numerics.Vector2)EndPoint(), true, false);
            break;
        case cux.CubicBezier:
            consumer.CubicTo((System.Numerics.Vector2)data.controlPoint1, (System.Numerics.Vector2)controlPoint2, (System.Numerics.Vector2)EndPoint(), true, false);
            break;
        default:
            segments[SegmentIndex()].Render(consumer);
            break;
        }
    }
    /// <summary>
    /// A figure-backed segment returns the shared array entry itself rather than a new object.
    /// </summary>
    public ITransformable ToFigure(ITransformable[] segments) {
        switch (SegmentType()) {
        case cux.Line:
            return new PointSequence(StartPoint(), EndPoint());
        case cux.CubicBezier:
            return new sn(StartPoint(), data.controlPoint1, controlPoint2, EndPoint());
        default:
            return segments[SegmentIndex()];
        }
    }
    /// <summary>
    /// Both fields sit at offset 0, so they overlap and writing one overwrites the other.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private readonly struct SegmentData {
        [System.Runtime.InteropServices.FieldOffset(0)]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly Argument controlPoint1;
        [System.Runtime.InteropServices.FieldOffset(0)]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly int segmentIndex;
        /// <summary>
        /// Both fields must be assigned in a struct constructor. The control point is assigned
        /// last, so it overwrites the zeroed index.
        /// </summary>
        public SegmentData(Argument controlOrIntersection) {
            segmentIndex = 0;
            controlPoint1 = controlOrIntersection;
        }
        /// <summary>
        /// Here the index is assigned last, so it wins over the defaulted control point.
        /// </summary>
        public SegmentData(int index) {
            controlPoint1 = default(Argument);
            segmentIndex = index;
        }
    }
}
/// <summary>
/// In-memory package registered in the process-wide PackageStore so that pack URIs built from its
/// name reach it. Font data is written into parts on demand and wrapped in cached GlyphTypeface
/// objects. Dispose removes the registration.
/// </summary>
internal sealed class TemporaryFontPackage : System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static int packageCounter;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Uri packageUri;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Uri uri;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isWritable;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.MemoryStream stream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.Packaging.Package package;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<TypefaceKey, System.Windows.Media.GlyphTypeface> typefaces = new System.Collections.Generic.Dictionary<TypefaceKey, System.Windows.Media.GlyphTypeface>();
    internal TemporaryFontPackage(bool isForTransform) {
        CodecRuntime.osl.osr(true, true);
        // The same name serves two uses: taken raw as the PackageStore key, and escaped through
        // CreatePackageUri for uri.
        string name = StringResources.GetString(1104260883) + System.Threading.Interlocked.Increment(ref packageCounter).ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) + StringResources.GetString(1104285408);
        packageUri = new System.Uri(name);
        uri = UriHelper.CreatePackageUri(name);
        isWritable = isForTransform;
        // The package writes into this stream, which is only released in Dispose.
        stream = new System.IO.MemoryStream();
        package = System.IO.Packaging.Package.Open(stream, System.IO.FileMode.Create);
        // PackageStore.AddPackage throws if this URI is already registered. The counter above
        // keeps names distinct.
        System.IO.Packaging.PackageStore.AddPackage(packageUri, package);
    }
    internal System.Uri GetUri() {
        return uri;
    }
    internal bool IsWritable() {
        return isWritable;
    }
    /// <summary>
    /// Results are cached per font URI and style. A missing part is written at most once, even when
    /// several styles share it.
    /// </summary>
    public System.Windows.Media.GlyphTypeface GetGlyphTypeface(FontCacheEntry font, FontPanose style) {
        EmbeddedFontUri fontUri = new EmbeddedFontUri(this, font);
        TypefaceKey key = new TypefaceKey(fontUri, style);
        System.Windows.Media.GlyphTypeface value;
        if (!typefaces.TryGetValue(key, out value)) {
            System.Uri partUri = new System.Uri(font.pjl(), System.UriKind.Relative);
            if (!package.PartExists(partUri)) {
                System.IO.Stream partStream = package.CreatePart(partUri, StringResources.GetString(1104354246)).GetStream();
                try {
                    fontUri.ahan().__n4fba0b896e88470200af4670(partStream);
                } finally {
                    partStream?.Dispose();
                }
            }
            // Any failure building the typeface is cached as null, so later calls with the same
            // key return null without trying again.
            try {
                value = new System.Windows.Media.GlyphTypeface(key.hxr(), key.hxs());
            } catch {
                value = null;
            }
            fontUri.ahar(value);
            typefaces.Add(key, value);
        }
        return value;
    }
    /// <summary>
    /// Returns null when no glyph typeface could be built. Otherwise it casts the typeface's
    /// FontUri to EmbeddedFontUri and takes the Typeface from it.
    /// </summary>
    public System.Windows.Media.Typeface GetTypeface(FontCacheEntry font, FontPanose style) {
        System.Windows.Media.GlyphTypeface glyphTypeface = GetGlyphTypeface(font, style);
        if (glyphTypeface == null)
            return null;
        return ((EmbeddedFontUri)(object)glyphTypeface.FontUri).ahap();
    }
    /// <summary>
    /// CanWrite turns false once the stream is closed, so a second Dispose does nothing. The
    /// package is removed and closed before the stream it writes into is closed.
    /// </summary>
    public void Dispose() {
        if (stream.CanWrite) {
            System.IO.Packaging.PackageStore.RemovePackage(packageUri);
            package.Close();
            stream.Close();
        }
    }
}
/// <summary>
/// Reads a run of 16-bit offsets, followed by the values those offsets point to.
/// </summary>
internal sealed class GlyphTableReader {
    private readonly ValueFormat[] glyphs;
    /// <summary>
    /// A zero offset leaves that entry null. Example: valueOffset 200 with offsets [0, 12] gives a
    /// null first entry and a value read at 212.
    /// </summary>
    public GlyphTableReader(BigEndianReader reader, ushort valueCount, long valueOffset) {
        glyphs = new ValueFormat[valueCount];
        ushort[] array = new ushort[valueCount];
        for (int i = 0; i < valueCount; i++)
            array[i] = reader.anga();
        // The position just after the offset array is saved and restored, so the caller continues
        // there rather than after the last value read.
        long position = reader.anfn().Position;
        for (int j = 0; j < valueCount; j++) {
            if (array[j] != 0)
                Glyphs()[j] = ValueFormat.ywc(reader, valueOffset + array[j]);
        }
        reader.anfn().Position = position;
    }
    public ValueFormat[] Glyphs() {
        return glyphs;
    }
}
/// <summary>
/// CodecParameters fixed to CompressionStrategy.BAcs with the given resolutions; equality is left
/// entirely to the base comparison.
/// </summary>
internal sealed class PairKey : CodecParameters, System.IEquatable<PairKey> {
    public PairKey(int hDpi, int vDpi) : base(CompressionStrategy.BAcs, hDpi, vDpi) {
    }
    public bool Equals(PairKey other) {
        return base.Equals(other);
    }
}
/// <summary>
/// Adapts object-typed region calls to int[] pixel buffers: CopyRegion goes to Filter and
/// MoveRegion goes to FilterInPlace. A non-null buffer that is not an int[] makes the cast throw
/// InvalidCastException.
/// </summary>
internal abstract class PixelFilterBase : PropertyBagBase {
    public abstract void Filter(int[] dest, int destOffset, int destWidth, int destHeight, int[] mask, int maskOffset, int maskWidth, int maskPixelCount, int[] source, int srcOffset, int srcStride);

    public abstract void FilterInPlace(int[] dest, int destOffset, int destWidth, int destHeight, int[] mask, int maskOffset, int maskWidth, int maskPixelCount, int[] source, int srcOffset, int srcStride);

    public override int __n5c823e16faed35d9e056b4b6() {
        return 3;
    }

    public override void CopyRegion(object dest, int destOffset, int destWidth, int destHeight, object mask, int maskOffset, int maskWidth, int maskPixelCount, object source, int srcOffset, int srcStride) {
        Filter((int[])dest, destOffset, destWidth, destHeight, (int[])mask, maskOffset, maskWidth, maskPixelCount, (int[])source, srcOffset, srcStride);
    }

    public override void MoveRegion(object dest, int destOffset, int destWidth, int destHeight, object mask, int maskOffset, int maskWidth, int maskPixelCount, object source, int srcOffset, int srcStride) {
        FilterInPlace((int[])dest, destOffset, destWidth, destHeight, (int[])mask, maskOffset, maskWidth, maskPixelCount, (int[])source, srcOffset, srcStride);
    }
}
