/*
 * Several independent helpers sit here. SourceBase holds two ByteWriter instances with ownership
 * flags and a change event. SystemFontCatalog builds an inl collection once, in its constructor,
 * from files found on disk or supplied by hfz, and forwards every query to that collection.
 * FieldWriter turns the date/time format picture of selected fields into a sequence of markup
 * elements. DefaultNames returns fixed strings. PairEnumerable exposes a PDF dictionary stored on
 * its owner as a list of key/wrapper pairs; it loads that dictionary lazily, caches it, creates it
 * on the first write and removes it from the owner once its last entry is removed.
 */
using System.Linq;

/// <summary>
/// Holds a primary and a secondary ByteWriter together with flags set at construction. Of those
/// flags, only ownsPrimary and ownsSecondary are read here, by ReleaseOwned. The primary and
/// secondary writers may be the same instance.
/// </summary>
internal abstract class SourceBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly ByteWriter primarySource;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly ByteWriter secondarySource;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool ownsPrimary;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool ownsSecondary;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool shareSecondary;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool allowReuse;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly bool keepOpen;

    /// <summary>
    /// Stores every argument unchanged, with no null checks. The changed handler becomes the
    /// event's initial subscriber, so OnChanged reaches it without a separate subscription.
    /// </summary>
    internal SourceBase(ByteWriter primary, ByteWriter secondary, bool ownsPrimary, bool ownsSecondary, bool shareSecondary, bool allowReuse,
        bool keepOpen, System.EventHandler<gab> changed)
    {
        primarySource = primary;
        secondarySource = secondary;
        this.ownsPrimary = ownsPrimary;
        this.ownsSecondary = ownsSecondary;
        this.shareSecondary = shareSecondary;
        this.allowReuse = allowReuse;
        this.keepOpen = keepOpen;
        Changed = changed;
    }

    public event System.EventHandler<gab> Changed;

    /// <summary>
    /// Passes the caller's sender rather than this. With no subscribers the null-conditional call
    /// does nothing.
    /// </summary>
    internal void OnChanged(object sender, gab e) => Changed?.Invoke(sender, e);

    /// <summary>
    /// Calls chry only on writers this instance owns. The reference check stops chry from running
    /// twice when the primary writer also serves as the secondary and both flags are set.
    /// </summary>
    internal void ReleaseOwned()
    {
        if (ownsPrimary) primarySource.chry();

        if (ownsSecondary && !ReferenceEquals(secondarySource, primarySource)) secondarySource.chry();
    }
}

/// <summary>
/// Built once in the constructor and afterwards read-only. All lookup and enumeration members
/// forward to the inl collection filled by LoadFonts, so results reflect the files present when the
/// instance was created.
/// </summary>
internal sealed class SystemFontCatalog : dmj, IStyleCollection, drm
{
    private readonly inl collection;

    private readonly System.Collections.Generic.IReadOnlyCollection<string> directories;

    /// <summary>
    /// Chosen once per process by the static constructor. The entries may contain
    /// environment-variable references; these are expanded per instance, not here.
    /// </summary>
    private static readonly System.Collections.Generic.IReadOnlyCollection<string> defaultDirectories;

    /// <summary>
    /// The platform checks run in a fixed order, and the first match picks the list. If no platform
    /// matches, the list is empty, so the directory scan in the instance constructor finds nothing.
    /// </summary>
    static SystemFontCatalog()
    {
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            defaultDirectories = new[]
            {
                ResourceStrings.GetString(-1865261003),
                ResourceStrings.GetString(-1865261012),
                ResourceStrings.GetString(-1865260940)
            };
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
            defaultDirectories = new[]
            {
                ResourceStrings.GetString(-1865260985),
                ResourceStrings.GetString(-1865260878),
                ResourceStrings.GetString(-1865260911),
                ResourceStrings.GetString(-1865260813)
            };
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            defaultDirectories = new[]
            {
                ResourceStrings.GetString(-1865260821),
                ResourceStrings.GetString(-1865260849),
                ResourceStrings.GetString(-1865259207),
                ResourceStrings.GetString(-1865259236)
            };
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(
                     System.Runtime.InteropServices.OSPlatform.Create(ResourceStrings.GetString(-1865259138))))
            defaultDirectories = new[]
            {
                ResourceStrings.GetString(-1865259168)
            };
        else
            defaultDirectories = System.Array.Empty<string>();
    }

    /// <summary>
    /// Chooses between two sources of file paths. On macOS, unless the AppContext switch is set to
    /// true, paths come from an hfz provider and no directories are recorded. In every other case
    /// the default directories are scanned. The non-short-circuit &amp; works because TryGetSwitch
    /// leaves disabled false when the switch is unset: unset gives !(false &amp; false) = true, set
    /// to false gives !(true &amp; false) = true, and set to true gives false, so the scan is used.
    /// </summary>
    public SystemFontCatalog()
    {
        System.Collections.Generic.IEnumerable<string> files;
        hfz provider = null;

        if (!(System.AppContext.TryGetSwitch(ResourceStrings.GetString(-1865259173), out bool disabled) & disabled) &&
            System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
        {
            // Distinct removes repeated paths returned by the provider before they reach
            // LoadFonts.
            provider = new hfz();
            files = provider.Distinct();
            directories = System.Array.Empty<string>();
        }
        else
        {
            // Expansion comes first so the existence test sees real paths. The existence test runs
            // once, at construction, and keeps the original order. For example, three default
            // entries of which one does not exist on this machine give an array of two.
            string[] existing = defaultDirectories
                .Select(static path => System.Environment.ExpandEnvironmentVariables(path))
                .ToArray()
                .Where(static path => System.IO.Directory.Exists(path))
                .ToArray();

            // The scan is lazy and recursive. Subfolders that cannot be read are skipped while
            // LoadFonts enumerates. Extensions are compared ignoring case,
            // so upper-case file names also match.
            files = existing
                .SelectMany(static path =>
                    System.IO.Directory.EnumerateFiles(path, ResourceStrings.GetString(-1865260576), new System.IO.EnumerationOptions
                    {
                        RecurseSubdirectories = true,
                        IgnoreInaccessible = true,
                        MatchType = System.IO.MatchType.Win32,
                        AttributesToSkip = 0
                    }))
                .Where(static path =>
                    System.IO.Path.GetExtension(path).Equals(ResourceStrings.GetString(-1865260586), System.StringComparison.OrdinalIgnoreCase) ||
                    System.IO.Path.GetExtension(path).Equals(ResourceStrings.GetString(-1865260581), System.StringComparison.OrdinalIgnoreCase) ||
                    System.IO.Path.GetExtension(path).Equals(ResourceStrings.GetString(-1865260608), System.StringComparison.OrdinalIgnoreCase));

            // Only directories that existed at construction are recorded, and GetDirectories
            // returns exactly this array.
            directories = existing;
        }

        // LoadFonts is where the file sequences are actually enumerated. The provider is disposed
        // only after LoadFonts has consumed its entries.
        collection = LoadFonts(files, directories);
        provider?.Dispose();
    }

    /// <summary>
    /// Each call returns whatever the inl collection yields; no copy is kept here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<NamedStyle2> GetAll() => collection.__nfe73c1329ed6925ec5f3fc22();

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> GetDirectories() => directories;

    public NamedStyle2 GetFont(string name) => collection.__n1e0a725c2143579bc60d07e9(name);

    /// <summary>
    /// Overload that reports success through its return value and passes the found item through the
    /// out parameter, as the inl collection returns them.
    /// </summary>
    public bool __n60d9297cf51cf56c9abbef9f(string name, out NamedStyle2 font) => collection.__n60d9297cf51cf56c9abbef9f(name, out font);

    /// <summary>
    /// The culture is passed straight through, so any culture filtering happens in the inl
    /// collection.
    /// </summary>
    public System.Collections.Generic.IEnumerable<NamedStyle2> GetAllFor(System.Globalization.CultureInfo culture) => collection.__nfb253abc85cb10ec97e14d55(culture);

    public NamedStyle2 GetFontForCulture(string name, System.Globalization.CultureInfo culture) => collection.__n1e0a725c2143579bc60d07e9(name,
        culture);

    public bool __n60d9297cf51cf56c9abbef9f(string name, System.Globalization.CultureInfo culture, out NamedStyle2 font) => collection.__n60d9297cf51cf56c9abbef9f(
        name, culture, out font);

    /// <summary>
    /// The drm members are implemented explicitly and delegate by casting the collection to drm, so
    /// inl must implement drm or these calls fail at run time.
    /// </summary>
    bool drm.__n0802426b6d0491a4e03b5df0(string name, System.Globalization.CultureInfo culture, FontStyle style, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)
    ] out GlyphContext glyphs) => ((drm)collection).__n0802426b6d0491a4e03b5df0(name, culture, style, out glyphs);

    System.Collections.Generic.IEnumerable<GlyphContext> drm.__n2e0d4ac833383cd52be6a950(string name, System.Globalization.CultureInfo culture) =>
        ((drm)collection).__n2e0d4ac833383cd52be6a950(name, culture);

    System.Collections.Generic.IEnumerable<FontStyle> drm.__nae1a5e8d589d39589f0ed0a8(string name, System.Globalization.CultureInfo culture) =>
        ((drm)collection).__nae1a5e8d589d39589f0ed0a8(name, culture);

    System.Collections.Generic.IEnumerator<GlyphContext> drm.__n5ee35e9e5a9ee12b50fb865f() => ((drm)collection).__n5ee35e9e5a9ee12b50fb865f();

    /// <summary>
    /// Creates the collection with the recorded directories, then adds each path in enumeration
    /// order. An exception while adding one path is swallowed, so a single unreadable or malformed
    /// file does not stop the rest. Exceptions raised by the enumeration itself occur outside the
    /// try and still propagate.
    /// </summary>
    private static inl LoadFonts(System.Collections.Generic.IEnumerable<string> files, System.Collections.Generic.IReadOnlyCollection<string> directories)
    {
        inl result = new(directories);

        foreach (string path in files)
        {
            try
            {
                // Uses the same extension string as the second filter in the constructor, ignoring
                // case. Paths with that extension go to one loader and all other paths go to the
                // second.
                if (path.EndsWith(ResourceStrings.GetString(-1865260581), System.StringComparison.OrdinalIgnoreCase))
                    result.__n771e03f357e246ceb8771f5b(path);
                else
                    result.__n63f151f6a2e5bd43e2182db5(path);
            }
            catch
            {
                /* ignore */
            }
        }

        return result;
    }
}

/// <summary>
/// The only public entry is TryWriteField. It writes a field element and, through WriteDateFormat
/// and WriteFormatPart, one child element for each run of the date/time picture.
/// </summary>
internal static class FieldWriter
{
    /// <summary>
    /// Splits the picture into tokens. A token of date letters keeps growing while the same letter
    /// repeats, and is flushed through WriteFormatPart when a different character arrives. Any
    /// other run is flushed through WriteLiteral when a date letter, or an "a"/"A" after non-marker
    /// text, begins. Example: "dd.MM" gives "dd" to WriteFormatPart, then "." to WriteLiteral, then
    /// "MM" to WriteFormatPart at the end. The format must not be empty, because format[0] is read
    /// at once; WriteField guarantees this.
    /// </summary>
    private static void WriteDateFormat(MarkupWriter writer, string format, string locale)
    {
        string token = format[0].ToString();

        for (int i = 1; i < format.Length; i++)
        {
            char current = format[i];

            // Token is null or empty only right after a marker was written, so the current
            // character starts a fresh token.
            if (string.IsNullOrEmpty(token))
            {
                token = current.ToString();
                continue;
            }

            char first = token[0];

            switch (first)
            {
                case 'H':
                case 'M':
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    // Only a repeat of the same letter extends the token. "Mm" therefore becomes
                    // two tokens, "M" and "m".
                    if (first == current)
                        token += current.ToString();
                    else
                    {
                        WriteFormatPart(writer, token, locale);
                        token = current.ToString();
                    }

                    continue;

                case 'A':
                case 'a':
                    // The marker is compared only when at least five characters remain from the
                    // token start, so an "a" or "A" near the end of the format is kept as text.
                    if (i + 4 <= format.Length &&
                        format.Substring(i - 1, 5).Equals(ResourceStrings.GetString(-1864974942), System.StringComparison.OrdinalIgnoreCase))
                    {
                        WriteElement(writer, ResourceStrings.GetString(-1864974637), null, null, null);
                        // Together with the loop's own increment, this skips the rest of the
                        // five-character marker, because the token's first character was already
                        // consumed before i.
                        i += 3;
                        token = null;

                        continue;
                    }

                    break;
            }

            // Reached for literal text and for a token starting with "a"/"A" that did not match
            // the marker. Such a token is written as a literal, not as a format part.
            switch (current)
            {
                case 'H':
                case 'M':
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    WriteLiteral(writer, token);
                    token = current.ToString();
                    continue;

                case 'A':
                case 'a':
                    if (first is not 'a' and not 'A')
                    {
                        WriteLiteral(writer, token);
                        token = current.ToString();
                        continue;
                    }

                    break;
            }

            // The character is neither a date letter nor a new marker start, so it joins the
            // current literal run. For example, ", " between two parts stays one literal.
            token += current.ToString();
        }

        if (!string.IsNullOrEmpty(token)) WriteFormatPart(writer, token, locale);
    }

    /// <summary>
    /// Chooses the element from the token's first letter and derives the attribute value from the
    /// whole token. "H" and "h" share one element. "M" and "d" switch converters above a length of
    /// 2: "MMM" uses PreviousSectionMode with an extra attribute, while "MM" uses
    /// PreviousFrameMode. A token starting with "a" produces output only when it equals the
    /// resource string, and any other first letter writes nothing.
    /// </summary>
    private static void WriteFormatPart(MarkupWriter writer, string token, string locale)
    {
        switch (token[0])
        {
            case 'H':
            case 'h':
                WriteElement(writer, ResourceStrings.GetString(-1864974656), DocumentConverters.NextCellVerticalMode(token), null, null);
                break;

            case 'M':
                if (token.Length <= 2)
                    WriteElement(writer, ResourceStrings.GetString(-1864975043), DocumentConverters.PreviousFrameMode(token), locale, null);
                else
                    WriteElement(writer, ResourceStrings.GetString(-1864975043), DocumentConverters.PreviousSectionMode(token), locale,
                        ResourceStrings.GetString(-1865187463));

                break;

            case 'd':
                if (token.Length <= 2)
                    WriteElement(writer, ResourceStrings.GetString(-1864975062), DocumentConverters.PreviousTextFlowMode(token), locale, null);
                else
                    WriteElement(writer, ResourceStrings.GetString(-1864975079), DocumentConverters.PreviousTableCellMode(token), locale, null);

                break;

            case 'm':
                WriteElement(writer, ResourceStrings.GetString(-1864974992), DocumentConverters.PreviousCellSpanMode(token), null, null);
                break;

            case 's':
                WriteElement(writer, ResourceStrings.GetString(-1864974997), DocumentConverters.PreviousHeaderMode(token), null, null);
                break;

            case 'a':
                if (token == ResourceStrings.GetString(-1865336295))
                    WriteElement(writer, ResourceStrings.GetString(-1864974637), null, null, null);

                break;

            case 'y':
                WriteElement(writer, ResourceStrings.GetString(-1864974924), DocumentConverters.PreviousPageNumberMode(token), locale, null);
                break;
        }
    }

    /// <summary>
    /// Opens the field element with afyb and closes it with afxz on both paths, so exactly one
    /// element is closed per call. The language is written only when it splits on '-' into exactly
    /// two parts: "en-US" gives "en" and "US", while "sr-Latn-RS" and a null language write neither
    /// attribute.
    /// </summary>
    private static void WriteField(MarkupWriter writer, string type, string format, string locale, string language)
    {
        writer.afyb(ResourceStrings.GetString(-1864974954)).afyc(ResourceStrings.GetString(-1864974593), type);

        string[] parts = language?.Split('-');

        if (parts != null && parts.Length == 2)
            writer.afyc(ResourceStrings.GetString(-1864974715), parts[0]).afyc(ResourceStrings.GetString(-1864974678), parts[1]);

        // An empty format produces an element with no children, and it also keeps WriteDateFormat
        // from reading format[0] of an empty string.
        if (string.IsNullOrEmpty(format))
        {
            writer.afxz();
            return;
        }

        WriteDateFormat(writer, format, locale);
        writer.afxz();
    }

    /// <summary>
    /// Writes a childless element with the locale, value and extra attributes in that order,
    /// passing null arguments to afyc as they are.
    /// </summary>
    private static void WriteElement(MarkupWriter writer, string name, string value, string locale, string extra) =>
        writer.afyb(name).afyc(ResourceStrings.GetString(-1864974779), locale).afyc(ResourceStrings.GetString(-1864974744), value)
            .afyc(ResourceStrings.GetString(-1864974657), extra).afxz();

    /// <summary>
    /// Text without quotes at both ends, including null or empty text, goes to afyd unchanged
    /// inside its own element.
    /// </summary>
    private static void WriteLiteral(MarkupWriter writer, string text)
    {
        if (text is { Length: > 0 } && text[0] == '\'' && text[text.Length - 1] == '\'')
            text = text.Substring(1, text.Length - 2); // Remove surrounding ' which are used to include special characters.

        writer.afyb(ResourceStrings.GetString(-1864975034)).afyd(text).afxz();
    }

    /// <summary>
    /// Returns true only after it has written the element and recorded the name in context.bqfr()
    /// under this field. A false return writes nothing and records nothing.
    /// </summary>
    public static bool TryWriteField(MarkupWriter writer, ExportContext context, string name, GemBox.Document.Field field)
    {
        // Set custom code only for specific fields.

        switch (field.FieldType)
        {
            case GemBox.Document.FieldType.CreateDate:
            case GemBox.Document.FieldType.Date:
            case GemBox.Document.FieldType.PrintDate:
            case GemBox.Document.FieldType.SaveDate:
            case GemBox.Document.FieldType.MergeRec:
            case GemBox.Document.FieldType.Next:
            {
                System.Collections.Generic.List<FieldInstruction> instructions = DocumentExtensions6.ToInstructionList(field);

                // Only the first instruction of the DateTime kind supplies the picture. A field
                // without one returns false.
                string format = instructions.FirstOrDefault(static instruction => instruction.cyck() == FieldKind.DateTime).cycm();
                if (string.IsNullOrEmpty(format)) return false;

                System.Collections.Generic.List<string> switches = instructions
                    .Where(static instruction => instruction.cyck() == FieldKind.FieldSpecific)
                    .Select(static instruction => instruction.cycl())
                    .ToList();

                string locale = null;

                // Keeps the first non-null value returned by ReverseCheckState. Later switches are
                // still visited but cannot replace it.
                foreach (string value in switches)
                {
                    if (locale is null) locale = DocumentConverters.ReverseCheckState(value);
                }

                // Applies when no switch produced a locale, including when the field has no
                // field-specific switches.
                locale ??= ResourceStrings.GetString(-1864960443);

                WriteField(writer, name, format, locale, field.CharacterFormat.Language.Name);
                context.bqfr()[field] = name;
                return true;
            }

            case GemBox.Document.FieldType.DocProperty:
            {
                // The first instruction of kind None names the property, and only the three names
                // compared below produce output.
                string property = DocumentExtensions6.ToInstructionList(field)
                    .FirstOrDefault(static instruction => instruction.cyck() == FieldKind.None).cycm();
                if (string.IsNullOrEmpty(property)) return false;

                if (property == ResourceStrings.GetString(-1864974962) || property == ResourceStrings.GetString(-1865338768) ||
                    property == ResourceStrings.GetString(-1864974851))
                {
                    // The matched properties use a fixed picture and the default locale, and pass
                    // no language, so no language attributes are written.
                    WriteField(writer, name, ResourceStrings.GetString(-1864974871), ResourceStrings.GetString(-1864960443), null);
                    context.bqfr()[field] = name;
                    return true;
                }

                return false;
            }

            default:
                return false;
        }
    }
}

/// <summary>
/// Passes the node and 0 to KeyedBase and overrides the name parts with fixed strings. The infix is
/// empty.
/// </summary>
internal sealed class DefaultNames : KeyedBase
{
    public DefaultNames(PackageNode node) : base(node, 0) { }

    [System.Runtime.CompilerServices.SpecialName]
    public override string __nfbc8493aaa8f6beada00efc3() => ResourceStrings.GetString(-1865391997);

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetSuffix() => ResourceStrings.GetString(-1865390275);

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetSeparator() => ResourceStrings.GetString(-1865390252);

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetInfix() => string.Empty;
}

internal sealed partial class PairEnumerable : EntryCollectionBase<System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper>>
{
    /// <summary>
    /// Supplies the node whose inheritable value under fieldsKey holds the dictionary, and the
    /// abkq() map that is told about every removal.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CacheSession owner;

    internal PairEnumerable(CacheSession owner) : base(null) => this.owner = owner;

    /// <summary>
    /// Used both to read the dictionary with GetInheritableValue and to write it with
    /// SetInheritableValue, so reading and writing address the same entry. Its cgpn() value is the
    /// key removed from the owner in ResetProperties.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor fieldsKey = new(ResourceStrings.GetString(-1864739256), PdfObjectType2.Dictionary, 379,
        PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// Interned keys used only by the method that adds the eight default entries.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence associatedRelationshipKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1864737268));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence compressedSizeKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1864739141));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence creationDateKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1865338823));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence descriptionKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1865308780));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence nameKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1864739178));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence modificationDateKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1865338469));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence sizeKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1864922898));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence numberKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1864739193));

    /// <summary>
    /// Reads the owner only while the cache slot aeed is not yet filled. The result is stored in
    /// aeed even when the lookup returned null. The type entry is removed inside the cptl() scope,
    /// so it never appears as an item and never adds to the counts.
    /// </summary>
    private PdfDictionary LoadProperties()
    {
        if (!aeed.bmfx())
        {
            PdfDictionary properties = (PdfDictionary)owner.__n40a31f4507e2f97af99c23f0().GetInheritableValue(fieldsKey);

            if (properties != null && properties.ContainsKey(PdfDictionary.TypeKey.cgpn()))
            {
                using var lockScope = properties.cptl();
                properties.Remove(PdfDictionary.TypeKey.cgpn());
            }

            aeed = (CachedResult<PdfDictionary>)properties;
        }

        return aeed.bmfy();
    }

    /// <summary>
    /// When no dictionary exists, it creates one, caches it and attaches it to the owner. Later
    /// LoadProperties calls and the owner then share this instance, so entries added to it are
    /// visible through both.
    /// </summary>
    private PdfDictionary EnsureProperties()
    {
        PdfDictionary properties = LoadProperties();

        if (properties == null)
        {
            properties = PdfDictionary.Create(1);
            aeed = (CachedResult<PdfDictionary>)properties;

            owner.__n40a31f4507e2f97af99c23f0().SetInheritableValue(fieldsKey, properties);
        }

        return properties;
    }

    /// <summary>
    /// Called when the last entry is removed, so an empty dictionary is not left on the owner. The
    /// next LoadProperties reads from the owner again.
    /// </summary>
    private void ResetProperties()
    {
        aeed = default(CachedResult<PdfDictionary>);
        owner.__n40a31f4507e2f97af99c23f0().Remove(fieldsKey.cgpn());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetProperties() => LoadProperties();

    internal override DataSource2 Source => LoadProperties();

    /// <summary>
    /// This view does not support these base members, so they throw instead of returning a value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfArray GetPropertyLayout() => throw new System.NotSupportedException();

    [System.Runtime.CompilerServices.SpecialName]
    internal override ElementNode GetPropertyKinds() => throw new System.NotSupportedException();

    [System.Runtime.CompilerServices.SpecialName]
    internal override ListAdapterBase __n8e2bafcffe120e25bea5f599() => throw new System.NotSupportedException();

    /// <summary>
    /// With no dictionary, the view reports itself as not read-only.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool GetIsReadOnly() => LoadProperties()?.IsReadOnly ?? false;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override bool GetIsReadOnlyCore() => LoadProperties()?.IsReadOnly ?? false;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override bool GetIsSynchronized() => ((System.Collections.ICollection)LoadProperties())?.IsSynchronized ?? false;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override object GetSyncRoot() => ((System.Collections.ICollection)LoadProperties())?.SyncRoot;

    /// <summary>
    /// GetCountCore reads cptc() while GetCount reads Count; both give 0 when no dictionary exists.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private protected override int GetCountCore() => LoadProperties()?.cptc() ?? 0;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override int GetCount() => CountItems();

    private int CountItems() => LoadProperties()?.Count ?? 0;

    /// <summary>
    /// Creates the dictionary if needed and adds eight entries. Each entry gets a distinct ordinal
    /// from 0 to 7 as the wrapper's third argument, and these ordinals do not follow the order of
    /// the Add calls.
    /// </summary>
    internal override void __n261a26a857acbe9fc60148c4()
    {
        PdfDictionary properties = EnsureProperties();

        properties.Add(associatedRelationshipKey,
            new FormFieldWrapper(ResourceStrings.GetString(-1865389445), jtm.AssociatedRelationship, 6, false, true).GetDictionary());

        properties.Add(compressedSizeKey, new FormFieldWrapper(ResourceStrings.GetString(-1864739083), jtm.CompressedSize, 7, true, true).GetDictionary());
        properties.Add(creationDateKey, new FormFieldWrapper(ResourceStrings.GetString(-1864917155), jtm.CreationDate, 4, true, true).GetDictionary());

        properties.Add(descriptionKey,
            new FormFieldWrapper(ResourceStrings.GetString(-1865308780), jtm.Description, 1,
                false, false).GetDictionary());

        properties.Add(nameKey, new FormFieldWrapper(ResourceStrings.GetString(-1864922572), jtm.Name, 0, false, false).GetDictionary());
        properties.Add(modificationDateKey, new FormFieldWrapper(ResourceStrings.GetString(-1865084933), jtm.ModificationDate, 2, false, true).GetDictionary());
        properties.Add(sizeKey, new FormFieldWrapper(ResourceStrings.GetString(-1864922898), jtm.Size, 3, false, true).GetDictionary());
        properties.Add(numberKey, new FormFieldWrapper(ResourceStrings.GetString(-1864708103), jtm.Number, 5, false, true).GetDictionary());
    }

    /// <summary>
    /// Rejects a name equal to the type key, which LoadProperties would strip on a later load. The
    /// item is added through the base collection's Add, and the same pair is returned.
    /// </summary>
    public System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> AddField(jtm kind, string name)
    {
        FormFieldWrapper field = FormFieldWrapper.Create(kind, name);
        Utf8Sequence key = Utf8Sequence.FromString(name);

        if (PdfDictionary.TypeKey.cgpn().Equals(key))
            throw new System.ArgumentException(ResourceStrings.GetString(-1864739089));

        System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item = new(Utf8Sequence.FromString(name), field);
        Add(item);
        return item;
    }

    /// <summary>
    /// The getter returns null when there is no dictionary or the key is absent; it never creates
    /// one.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("cyin")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FormFieldWrapper this[Utf8Sequence key]
    {
        get
        {
            PdfDictionary properties = LoadProperties();
            return properties?.TryGetValue(key, out Operand value) != true ? null : FormFieldWrapper.Wrap(value);
        }

        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set
        {
            // Same type-key rule as AddField. The setter overwrites any existing entry under the
            // key.
            if (PdfDictionary.TypeKey.cgpn().Equals(key))
                throw new System.ArgumentException(ResourceStrings.GetString(-1864739089));

            PdfDictionary properties = EnsureProperties();
            var name = key;

            if (value == null)
                throw new System.ArgumentNullException(ResourceStrings.GetString(-1864739528));

            properties[name] = value.GetDictionary();
        }
    }

    /// <summary>
    /// Returns false when no dictionary exists.
    /// </summary>
    public bool ContainsKey2(Utf8Sequence key) => LoadProperties()?.ContainsKey(key) ?? false;

    /// <summary>
    /// On success it removes the dictionary from the owner if now empty and tells abkq() about the
    /// key. When nothing is removed, abkq() is not called.
    /// </summary>
    public bool RemoveField(Utf8Sequence key)
    {
        PdfDictionary properties = LoadProperties();

        if (properties != null && properties.Remove(key))
        {
            if (properties.Count == 0) ResetProperties();

            owner.abkq().rda(key);
            return true;
        }

        return false;
    }

    private protected override System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> ToItem(Operand value) =>
        throw new System.NotSupportedException();

    private protected override Operand ToNative(System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item) =>
        throw new System.NotSupportedException();

    /// <summary>
    /// Finds the entry by walking the pair enumerator, so cost grows with the index. Example: with
    /// 3 entries, index 3 throws and the message gives the range 0 to 2.
    /// </summary>
    private protected override System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> GetItemAt(int index)
    {
        if (index < 0 || index >= CountItems())
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864739539), index, StringFormatter.amem(0, CountItems() - 1));

        int current = 0;
        PdfDictionary.PairEnumerator enumerator = LoadProperties().GetPairEnumerator();

        while (enumerator.MoveNext())
        {
            if (current == index)
            {
                ObjectReference entry = enumerator.Current;
                return new(entry.GetIdentifier(), FormFieldWrapper.Wrap(entry.GetOwner()));
            }

            current++;
        }

        return default;
    }

    /// <summary>
    /// Replacing an entry by position is not supported.
    /// </summary>
    private protected override void SetItemAt(int index, System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item) =>
        throw new System.NotSupportedException(ResourceStrings.GetString(-1864713992));

    /// <summary>
    /// Rejects a null wrapper and creates the dictionary if needed, so the first add also attaches
    /// the dictionary to the owner.
    /// </summary>
    private protected override void AddItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item)
    {
        if (item.Value == null)
            throw new System.ArgumentNullException(ResourceStrings.GetString(-1864739566));

        EnsureProperties().Add(item.Key, item.Value.GetDictionary());
    }

    /// <summary>
    /// Only an append position is accepted. With 2 entries, index 2 adds the item and index 1
    /// throws.
    /// </summary>
    private protected override void InsertItem(int index, System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item)
    {
        if (index != CountItems())
            throw new System.NotSupportedException(ResourceStrings.GetString(-1864713992));

        AddItem(item);
    }

    /// <summary>
    /// GetItemAt validates the index first, so an out-of-range index throws before anything is
    /// removed.
    /// </summary>
    private protected override void RemoveItemAt(int index)
    {
        System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item = GetItemAt(index);
        PdfDictionary properties = LoadProperties();
        properties.Remove(item.Key);

        if (properties.Count == 0) ResetProperties();

        owner.abkq().rda(item.Key);
    }

    /// <summary>
    /// Matches only when the stored dictionary is the same instance as the item's. A wrapper over a
    /// different dictionary with the same key is not removed, and the method returns false.
    /// </summary>
    private protected override bool RemoveItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item)
    {
        PdfDictionary properties = LoadProperties();
        Operand expected = item.Value?.GetDictionary();

        if (properties != null && properties.TryGetValue(item.Key, out Operand actual) && ReferenceEquals(actual, expected))
        {
            properties.Remove(item.Key);
            if (properties.Count == 0) ResetProperties();

            owner.abkq().rda(item.Key);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the dictionary from the owner and clears the whole abkq() map rather than notifying
    /// key by key.
    /// </summary>
    private protected override void ClearItems()
    {
        ResetProperties();
        owner.abkq().Clear();
    }

    /// <summary>
    /// Compares keys by Equals and wrappers by the identity of their dictionaries, returning the
    /// enumeration position or -1.
    /// </summary>
    private protected override int IndexOfItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item)
    {
        if (CountItems() == 0) return -1;

        int current = 0;
        PdfDictionary.PairEnumerator enumerator = LoadProperties().GetPairEnumerator();
        Operand expected = item.Value?.GetDictionary();

        while (enumerator.MoveNext())
        {
            ObjectReference entry = enumerator.Current;

            if (entry.GetIdentifier().Equals(item.Key) && ReferenceEquals(entry.GetOwner(), expected))
                return current;

            current++;
        }

        return -1;
    }

    private protected override bool ContainsItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item) =>
        IndexOfItem(item) >= 0;

    /// <summary>
    /// ArrayGuard checks the array and start index against the current count before any element is
    /// written.
    /// </summary>
    private protected override void CopyItemsTo(System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper>[] array, int index)
    {
        ArrayGuard.bwjj(array, index, CountItems());

        using PairEnumerator enumerator = CreateEnumerator();

        while (enumerator.MoveNext())
        {
            System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper> item = enumerator.Current;
            array[index++] = item;
        }
    }

    /// <summary>
    /// Wraps whatever LoadProperties returns at call time, including null when no dictionary
    /// exists.
    /// </summary>
    public PairEnumerable.PairEnumerator CreateEnumerator() => new(LoadProperties());

    private protected override System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<Utf8Sequence, FormFieldWrapper>> GetItemEnumerator() =>
        CreateEnumerator();
}
