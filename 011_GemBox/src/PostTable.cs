/// <summary>
/// Parses a font table into fixed header values and a per-glyph name list, then answers name
/// lookups for glyph indices. Load(Archive) looks the table up and passes its reader to
/// Load(BinaryStreamReader). That method reads the header fields in a fixed order. Only for version
/// 2.0 does it go on to build names, each taken either from the shared standardNames table or from
/// custom strings stored after the index array. The resulting object is read-only apart from the
/// names array it exposes. GetGlyphName scans that array on each call.
/// </summary>
internal sealed class PostTable : ProtectedBase {
    /// <summary>
    /// When built by Load, this holds one entry per glyph in file order for a version 2.0 table,
    /// and is an empty array for every other accepted version.
    /// </summary>
    private readonly GlyphName[] names;
    private readonly ushort majorVersion;
    private readonly ushort minorVersion;
    private readonly short underlinePosition;
    private readonly short underlineThickness;
    private readonly float italicAngle;
    private readonly uint isFixedPitch;
    private readonly uint minMemType42;
    private readonly uint maxMemType42;
    private readonly uint minMemType1;
    private readonly uint maxMemType1;
    /// <summary>
    /// Stores each value exactly as given, with no checks. Names() returns this same names array
    /// reference, so any change made through it is seen by every caller.
    /// </summary>
    public PostTable(ushort majorVersion, ushort minorVersion, short underlinePosition, short underlineThickness, float italicAngle, uint isFixedPitch, uint minMemType42, uint maxMemType42, uint minMemType1, uint maxMemType1, GlyphName[] names) {
        this.majorVersion = majorVersion;
        this.minorVersion = minorVersion;
        this.underlinePosition = underlinePosition;
        this.underlineThickness = underlineThickness;
        this.italicAngle = italicAngle;
        this.isFixedPitch = isFixedPitch;
        this.minMemType42 = minMemType42;
        this.maxMemType42 = maxMemType42;
        this.minMemType1 = minMemType1;
        this.maxMemType1 = maxMemType1;
        this.names = names;
    }
    /// <summary>
    /// Shared lookup table used for name indices 0 through 257. Load reads standardNames[nameIndex]
    /// for any index up to 257, so the array must have at least 258 entries. Entries are fetched
    /// once, through StringTable.bvwc, when the class is initialized.
    /// </summary>
    private static readonly string[] standardNames = new string[]{StringTable.bvwc(-1060730793), StringTable.bvwc(-1060728743), StringTable.bvwc(-1060728403), StringTable.bvwc(-1060730459), StringTable.bvwc(-1060730439), StringTable.bvwc(-1060730482), StringTable.bvwc(-1060730467), StringTable.bvwc(-1060730386), StringTable.bvwc(-1060730397), StringTable.bvwc(-1060730383), StringTable.bvwc(-1060729472), StringTable.bvwc(-1060730414), StringTable.bvwc(-1060730590), StringTable.bvwc(-1060730573), StringTable.bvwc(-1060730622), StringTable.bvwc(-1060730603), StringTable.bvwc(-1060730519), StringTable.bvwc(-1060730498), StringTable.bvwc(-1060730509), StringTable.bvwc(-1060730553), StringTable.bvwc(-1060730534), StringTable.bvwc(-1060730196), StringTable.bvwc(-1060730202), StringTable.bvwc(-1060730182), StringTable.bvwc(-1060730227), StringTable.bvwc(-1060730240), StringTable.bvwc(-1060730214), StringTable.bvwc(-1060730130), StringTable.bvwc(-1060730142), StringTable.bvwc(-1060730123), StringTable.bvwc(-1060730167), StringTable.bvwc(-1060730151), StringTable.bvwc(-1060730324), StringTable.bvwc(-1060730336), StringTable.bvwc(-1060730314), StringTable.bvwc(-1060730363), StringTable.bvwc(-1060730338), StringTable.bvwc(-1060717528), StringTable.bvwc(-1060730346), StringTable.bvwc(-1060730258), StringTable.bvwc(-1060730266), StringTable.bvwc(-1060730242), StringTable.bvwc(-1060730250), StringTable.bvwc(-1060717371), StringTable.bvwc(-1060730290), StringTable.bvwc(-1060730298), StringTable.bvwc(-1060730274), StringTable.bvwc(-1060730282), StringTable.bvwc(-1060729938), StringTable.bvwc(-1060729946), StringTable.bvwc(-1060729922), StringTable.bvwc(-1060729930), StringTable.bvwc(-1060729970), StringTable.bvwc(-1060717377), StringTable.bvwc(-1060729978), StringTable.bvwc(-1060729954), StringTable.bvwc(-1060729962), StringTable.bvwc(-1060729874), StringTable.bvwc(-1060729882), StringTable.bvwc(-1060729858), StringTable.bvwc(-1060729866), StringTable.bvwc(-1060729906), StringTable.bvwc(-1060729914), StringTable.bvwc(-1060729904), StringTable.bvwc(-1060730080), StringTable.bvwc(-1060730061), StringTable.bvwc(-1060730083), StringTable.bvwc(-1060729299), StringTable.bvwc(-1060729986), StringTable.bvwc(-1060729994), StringTable.bvwc(-1060730034), StringTable.bvwc(-1060730042), StringTable.bvwc(-1060730018), StringTable.bvwc(-1060730026), StringTable.bvwc(-1060729682), StringTable.bvwc(-1060729690), StringTable.bvwc(-1060729666), StringTable.bvwc(-1060721962), StringTable.bvwc(-1060729674), StringTable.bvwc(-1060729714), StringTable.bvwc(-1060729722), StringTable.bvwc(-1060729698), StringTable.bvwc(-1060729706), StringTable.bvwc(-1060729618), StringTable.bvwc(-1060729626), StringTable.bvwc(-1060724552), StringTable.bvwc(-1060706964), StringTable.bvwc(-1060729602), StringTable.bvwc(-1060729610), StringTable.bvwc(-1060729650), StringTable.bvwc(-1060729658), StringTable.bvwc(-1060723277), StringTable.bvwc(-1060729634), StringTable.bvwc(-1060729642), StringTable.bvwc(-1060729810), StringTable.bvwc(-1060729794), StringTable.bvwc(-1060729808), StringTable.bvwc(-1060729855), StringTable.bvwc(-1060732513), StringTable.bvwc(-1060732420), StringTable.bvwc(-1060732475), StringTable.bvwc(-1060732460), StringTable.bvwc(-1060732580), StringTable.bvwc(-1060732240), StringTable.bvwc(-1060732194), StringTable.bvwc(-1060732395), StringTable.bvwc(-1060732348), StringTable.bvwc(-1060732310), StringTable.bvwc(-1060732300), StringTable.bvwc(-1060731987), StringTable.bvwc(-1060732327), StringTable.bvwc(-1060731998), StringTable.bvwc(-1060731983), StringTable.bvwc(-1060731936), StringTable.bvwc(-1060732026), StringTable.bvwc(-1060732016), StringTable.bvwc(-1060731915), StringTable.bvwc(-1060732124), StringTable.bvwc(-1060731958), StringTable.bvwc(-1060731948), StringTable.bvwc(-1060732103), StringTable.bvwc(-1060732146), StringTable.bvwc(-1060732035), StringTable.bvwc(-1060732157), StringTable.bvwc(-1060732051), StringTable.bvwc(-1060732046), StringTable.bvwc(-1060732076), StringTable.bvwc(-1060731765), StringTable.bvwc(-1060731735), StringTable.bvwc(-1060731717), StringTable.bvwc(-1060729599), StringTable.bvwc(-1060732713), StringTable.bvwc(-1060729757), StringTable.bvwc(-1060729738), StringTable.bvwc(-1060729437), StringTable.bvwc(-1060729533), StringTable.bvwc(-1060729485), StringTable.bvwc(-1060728992), StringTable.bvwc(-1060732906), StringTable.bvwc(-1060732504), StringTable.bvwc(-1060732763), StringTable.bvwc(-1060729311), StringTable.bvwc(-1060729229), StringTable.bvwc(-1060728396), StringTable.bvwc(-1060728852), StringTable.bvwc(-1060728892), StringTable.bvwc(-1060728437), StringTable.bvwc(-1060732771), StringTable.bvwc(-1060728422), StringTable.bvwc(-1060728342), StringTable.bvwc(-1060729772), StringTable.bvwc(-1060732756), StringTable.bvwc(-1060728331), StringTable.bvwc(-1060728377), StringTable.bvwc(-1060728361), StringTable.bvwc(-1060728539), StringTable.bvwc(-1060728514), StringTable.bvwc(-1060728859), StringTable.bvwc(-1060728878), StringTable.bvwc(-1060728563), StringTable.bvwc(-1060729027), StringTable.bvwc(-1060729062), StringTable.bvwc(-1060729150), StringTable.bvwc(-1060729838), StringTable.bvwc(-1060729021), StringTable.bvwc(-1060728575), StringTable.bvwc(-1060729426), StringTable.bvwc(-1060728553), StringTable.bvwc(-1060728479), StringTable.bvwc(-1060729347), StringTable.bvwc(-1060729196), StringTable.bvwc(-1060729119), StringTable.bvwc(-1060728459), StringTable.bvwc(-1060732433), StringTable.bvwc(-1060732432), StringTable.bvwc(-1060732267), StringTable.bvwc(-1060728871), StringTable.bvwc(-1060728977), StringTable.bvwc(-1060729588), StringTable.bvwc(-1060728929), StringTable.bvwc(-1060729454), StringTable.bvwc(-1060729208), StringTable.bvwc(-1060730002), StringTable.bvwc(-1060730431), StringTable.bvwc(-1060732686), StringTable.bvwc(-1060728484), StringTable.bvwc(-1060731667), StringTable.bvwc(-1060732368), StringTable.bvwc(-1060729787), StringTable.bvwc(-1060729423), StringTable.bvwc(-1060729399), StringTable.bvwc(-1060729387), StringTable.bvwc(-1060729566), StringTable.bvwc(-1060729541), StringTable.bvwc(-1060729578), StringTable.bvwc(-1060729498), StringTable.bvwc(-1060729520), StringTable.bvwc(-1060729155), StringTable.bvwc(-1060729104), StringTable.bvwc(-1060732531), StringTable.bvwc(-1060732631), StringTable.bvwc(-1060732488), StringTable.bvwc(-1060732613), StringTable.bvwc(-1060732661), StringTable.bvwc(-1060732648), StringTable.bvwc(-1060732563), StringTable.bvwc(-1060732545), StringTable.bvwc(-1060732593), StringTable.bvwc(-1060732591), StringTable.bvwc(-1060732250), StringTable.bvwc(-1060728494), StringTable.bvwc(-1060732288), StringTable.bvwc(-1060732161), StringTable.bvwc(-1060732212), StringTable.bvwc(-1060732370), StringTable.bvwc(-1060729034), StringTable.bvwc(-1060729291), StringTable.bvwc(-1060729338), StringTable.bvwc(-1060729318), StringTable.bvwc(-1060729233), StringTable.bvwc(-1060729245), StringTable.bvwc(-1060729278), StringTable.bvwc(-1060729259), StringTable.bvwc(-1060728917), StringTable.bvwc(-1060728906), StringTable.bvwc(-1060728949), StringTable.bvwc(-1060728841), StringTable.bvwc(-1060729083), StringTable.bvwc(-1060732182), StringTable.bvwc(-1060732089), StringTable.bvwc(-1060732416), StringTable.bvwc(-1060731651), StringTable.bvwc(-1060732729), StringTable.bvwc(-1060732747), StringTable.bvwc(-1060732805), StringTable.bvwc(-1060732381), StringTable.bvwc(-1060731752), StringTable.bvwc(-1060732691), StringTable.bvwc(-1060732892), StringTable.bvwc(-1060732825), StringTable.bvwc(-1060732851), StringTable.bvwc(-1060728975), StringTable.bvwc(-1060732924), StringTable.bvwc(-1060732836), StringTable.bvwc(-1060732785), StringTable.bvwc(-1060732703), StringTable.bvwc(-1060732872), StringTable.bvwc(-1060728154), StringTable.bvwc(-1060728134), StringTable.bvwc(-1060728177), StringTable.bvwc(-1060728164), StringTable.bvwc(-1060728083), StringTable.bvwc(-1060728068), StringTable.bvwc(-1060728077), StringTable.bvwc(-1060728128), StringTable.bvwc(-1060728107), StringTable.bvwc(-1060728278), StringTable.bvwc(-1060728257)};
    /// <summary>
    /// The accessors below return the stored header values unchanged and do no conversion or
    /// validation.
    /// </summary>
    public GlyphName[] Names() {
        return names;
    }
    public ushort MajorVersion() {
        return majorVersion;
    }
    public ushort MinorVersion() {
        return minorVersion;
    }
    public short UnderlinePosition() {
        return underlinePosition;
    }
    public short UnderlineThickness() {
        return underlineThickness;
    }
    public float ItalicAngle() {
        return italicAngle;
    }
    /// <summary>
    /// Returned as the raw 32-bit value read from the table, not converted to a bool; callers must
    /// do their own zero test.
    /// </summary>
    public uint IsFixedPitch() {
        return isFixedPitch;
    }
    public uint MinMemType42() {
        return minMemType42;
    }
    public uint MaxMemType42() {
        return maxMemType42;
    }
    public uint MinMemType1() {
        return minMemType1;
    }
    public uint MaxMemType1() {
        return maxMemType1;
    }
    /// <summary>
    /// Returns null, instead of throwing, when archive.aiog reports no reader for the table key.
    /// Callers must therefore handle a missing table as a null result.
    /// </summary>
    public static PostTable Load(Archive archive) {
        BinaryStreamReader reader;
        if (!archive.aiog(StringTable.bvwc(-1060728308), out reader)) {
            return null;
        }
        // The reader is disposed as soon as parsing returns or throws. The returned PostTable
        // keeps no reference to it.
        using (reader) {
            return Load(reader);
        }
    }
    /// <summary>
    /// Reads from the reader's current position, so the reader must be placed at the start of the
    /// table. Unlike the Archive overload, it never returns null: it either builds a PostTable or
    /// throws for a major version above 3.
    /// </summary>
    public static PostTable Load(BinaryStreamReader reader) {
        ushort majorVersion = reader.bkqc();
        int index;
        ushort minorVersion = reader.bkqc();
        GlyphName[] names;
        ushort glyphCount, nameIndex;
        string name;
        // The reads must follow this exact order, because each one advances the reader: two
        // ushorts, a float, two shorts, then five uints. The interleaved local declarations do not
        // affect the order; moving a read would shift every later field and the glyph data.
        float italicAngle = reader.bkpz();
        short underlinePosition = reader.bkpw();
        short underlineThickness = reader.bkpw();
        uint isFixedPitch = reader.bkqk();
        uint minMemType42 = reader.bkqk();
        uint maxMemType42 = reader.bkqk();
        uint minMemType1 = reader.bkqk();
        uint maxMemType1 = reader.bkqk();
        // Default for versions 1, 0, 3, and 2 with a minor version other than 0. These versions
        // parse only the header and end with no glyph names.
        names = new GlyphName[0];
        // A major version of 2 with any minor version except 0 falls through both branches.
        // Because 2 is not above 3, it is accepted with empty names rather than rejected.
        if (majorVersion != 1) {
            if (majorVersion == 2 && minorVersion == 0) {
                glyphCount = reader.bkqc();
                names = new GlyphName[(int)glyphCount];
                // Reads glyphCount ushort name indices in one call. A glyphCount of 0 gives empty
                // arrays, no custom strings are read, and the result has no names.
                ushort[] nameIndices = reader.bkqe((int)glyphCount);
                int customCount = 0;
                // The number of custom strings to read is the largest index above 257, minus 257.
                // For example, indices {3, 258, 260, 259} give customCount = 3. Three strings are
                // read, and 260 maps to customNames[2]. Indices of 257 or less never raise the
                // count.
                for (index = 0; index < glyphCount; index++) {
                    // The subtraction is done in int, so it cannot wrap. The index-above-257 test
                    // keeps standard indices from producing a zero or negative count.
                    if (nameIndices[index] > 257 && nameIndices[index] - 257 > customCount) {
                        customCount = nameIndices[index] - 257;
                    }
                }
                string[] customNames = new string[customCount];
                // Custom strings follow the index array directly. Each one is a single length byte
                // followed by that many bytes, decoded here as ASCII. They must be read in order
                // because each read advances the reader.
                for (index = 0; index < customCount; index++) {
                    byte length = reader.bkps();
                    customNames[index] = reader.bkqn(length, System.Text.Encoding.ASCII);
                }
                for (index = 0; index < glyphCount; index++) {
                    nameIndex = nameIndices[index];
                    // Indices 0 through 257 share names from the static table, so different glyphs
                    // can end up with identical names.
                    if (nameIndex <= 257) {
                        name = standardNames[(int)nameIndex];
                    } else {
                        // Any larger index selects the custom name at position (index - 258).
                        name = customNames[(int)nameIndex - 258];
                    }
                    // The glyph's own index is its position in the file's index array, not the
                    // name index.
                    names[index] = new GlyphName((ushort)index, name);
                }
            } else if (majorVersion > 3) {
                // The message reuses the StringTable entry that Load(Archive) uses as its lookup
                // key, together with both version numbers.
                throw new System.NotSupportedException($"{StringTable.bvwc(-1060728308)}{StringTable.bvwc(-1060728313)}{majorVersion}{StringTable.bvwc(-1060721481)}{minorVersion}{StringTable.bvwc(-1060728212)}");
            }
        }
        return new PostTable(majorVersion, minorVersion, underlinePosition, underlineThickness, italicAngle, isFixedPitch, minMemType42, maxMemType42, minMemType1, maxMemType1, names);
    }
    /// <summary>
    /// Performs a linear search for the first entry whose aqxi() equals glyphIndex and returns that
    /// entry's aqxj(). It returns null when no entry matches. This is always the case for tables
    /// loaded with empty names, and also for a PostTable constructed directly with a null array.
    /// </summary>
    public string GetGlyphName(int glyphIndex) {
        if (Names() != null) {
            for (int index = 0; index < Names().Length; index++) {
                GlyphName glyphName = Names()[index];
                if (glyphName.aqxi() == glyphIndex) {
                    return glyphName.aqxj();
                }
            }
        }
        return null;
    }
}
