/*
 * Reads a font table header made of two unsigned 16-bit values, a float, two signed 16-bit values
 * and five unsigned 32-bit values, and for one layout also a list of glyph names. The Load
 * overload that takes a FontFile2 opens the table and hands the reader to the parsing overload,
 * which builds an immutable record whose getters each return one stored field. Names come either
 * from a built-in table of 258 strings or from length-prefixed ASCII strings stored inline.
 * FindName then maps a code, which is the name's position in the list, back to its string.
 */
using System;
using System.Text;

#nullable disable
/// <summary>
/// Glyph names and header values read from a font table.
/// </summary>
internal sealed class NameTableRecord : ReservedBase
{
    /// <summary>
    /// Names in list order; Load leaves this empty unless it reads the version 2 layout with a zero
    /// second value, and it is never null when built by Load.
    /// </summary>
    private readonly CodeName[] __Names;
    /// <summary>
    /// First 16-bit value of the table, which decides the name layout in Load; GetPlatform returns
    /// it.
    /// </summary>
    private readonly ushort __Version;
    /// <summary>
    /// Second 16-bit value; names are parsed only when it is zero, and GetEncoding returns it.
    /// </summary>
    private readonly ushort __NumGlyphs;
    /// <summary>
    /// Signed value read fourth, after the float; GetAscender returns it.
    /// </summary>
    private readonly short __italicAngle;
    /// <summary>
    /// Signed value read fifth; GetDescender returns it.
    /// </summary>
    private readonly short __underlinePosition;
    /// <summary>
    /// Float read third, right after the two unsigned 16-bit values; GetScale returns it.
    /// </summary>
    private readonly float __Angle;
    /// <summary>
    /// First of the five unsigned 32-bit values read in a row; GetRevision returns it.
    /// </summary>
    private readonly uint __isFixedPitch;
    /// <summary>
    /// The other four 32-bit values, in read order, are returned by GetTimestamp, GetMagic,
    /// GetUnits and GetExtent respectively.
    /// </summary>
    private readonly uint __minMemType42;
    private readonly uint __maxMemType42;
    private readonly uint __minMemType1;
    private readonly uint __maxMemType1;

    /// <summary>
    /// Stores every value without checking it and keeps the names array by reference. Parameter
    /// order differs from the stream order in Load, where the float comes before the two signed
    /// values, so callers must pass arguments by meaning and not by position in the data.
    /// </summary>
    public NameTableRecord(ushort version, ushort numGlyphs, short italicAngle, short underlinePosition, float angle, uint isFixedPitch, uint minMemType42, uint maxMemType42, uint minMemType1, uint maxMemType1, CodeName[] names)
    {
        this.__Version = version;
        this.__NumGlyphs = numGlyphs;
        this.__italicAngle = italicAngle;
        this.__underlinePosition = underlinePosition;
        this.__Angle = angle;
        this.__isFixedPitch = isFixedPitch;
        this.__minMemType42 = minMemType42;
        this.__maxMemType42 = maxMemType42;
        this.__minMemType1 = minMemType1;
        this.__maxMemType1 = maxMemType1;
        this.__Names = names;
    }

    /// <summary>
    /// Resolved once during type initialization into 258 entries at positions 0 through 257. Load
    /// uses any name index in that range to take a string directly from here without touching the
    /// reader, so the first use of the class resolves all 258 strings.
    /// </summary>
    private static readonly string[] __StandardMacNames = {
        ResourceStrings.ResolveString(1898417698), ResourceStrings.ResolveString(1898427940), ResourceStrings.ResolveString(1898427992), ResourceStrings.ResolveString(1898417744), ResourceStrings.ResolveString(1898417732),
        ResourceStrings.ResolveString(1898417785), ResourceStrings.ResolveString(1898417768), ResourceStrings.ResolveString(1898417817), ResourceStrings.ResolveString(1898417806), ResourceStrings.ResolveString(1898417852),
        ResourceStrings.ResolveString(1898414707), ResourceStrings.ResolveString(1898417885), ResourceStrings.ResolveString(1898417869), ResourceStrings.ResolveString(1898417918), ResourceStrings.ResolveString(1898417901),
        ResourceStrings.ResolveString(1898417888), ResourceStrings.ResolveString(1898417940), ResourceStrings.ResolveString(1898417929), ResourceStrings.ResolveString(1898417982), ResourceStrings.ResolveString(1898417970),
        ResourceStrings.ResolveString(1898417957), ResourceStrings.ResolveString(1898418015), ResourceStrings.ResolveString(1898418001), ResourceStrings.ResolveString(1898417989), ResourceStrings.ResolveString(1898418040),
        ResourceStrings.ResolveString(1898418035), ResourceStrings.ResolveString(1898418021), ResourceStrings.ResolveString(1898418073), ResourceStrings.ResolveString(1898418061), ResourceStrings.ResolveString(1898418048),
        ResourceStrings.ResolveString(1898418100), ResourceStrings.ResolveString(1898418084), ResourceStrings.ResolveString(1898418143), ResourceStrings.ResolveString(1898418131), ResourceStrings.ResolveString(1898418113),
        ResourceStrings.ResolveString(1898418160), ResourceStrings.ResolveString(1898418153), ResourceStrings.ResolveString(1898421723), ResourceStrings.ResolveString(1898418145), ResourceStrings.ResolveString(1898417177),
        ResourceStrings.ResolveString(1898417169), ResourceStrings.ResolveString(1898417161), ResourceStrings.ResolveString(1898417153), ResourceStrings.ResolveString(1898421680), ResourceStrings.ResolveString(1898417209),
        ResourceStrings.ResolveString(1898417201), ResourceStrings.ResolveString(1898417193), ResourceStrings.ResolveString(1898417185), ResourceStrings.ResolveString(1898417241), ResourceStrings.ResolveString(1898417233),
        ResourceStrings.ResolveString(1898417225), ResourceStrings.ResolveString(1898417217), ResourceStrings.ResolveString(1898417273), ResourceStrings.ResolveString(1898421578), ResourceStrings.ResolveString(1898417265),
        ResourceStrings.ResolveString(1898417257), ResourceStrings.ResolveString(1898417249), ResourceStrings.ResolveString(1898417305), ResourceStrings.ResolveString(1898417297), ResourceStrings.ResolveString(1898417289),
        ResourceStrings.ResolveString(1898417281), ResourceStrings.ResolveString(1898417337), ResourceStrings.ResolveString(1898417329), ResourceStrings.ResolveString(1898417315), ResourceStrings.ResolveString(1898417363),
        ResourceStrings.ResolveString(1898417406), ResourceStrings.ResolveString(1898417384), ResourceStrings.ResolveString(1898415064), ResourceStrings.ResolveString(1898417417), ResourceStrings.ResolveString(1898417409),
        ResourceStrings.ResolveString(1898417465), ResourceStrings.ResolveString(1898417457), ResourceStrings.ResolveString(1898417449), ResourceStrings.ResolveString(1898417441), ResourceStrings.ResolveString(1898417497),
        ResourceStrings.ResolveString(1898417489), ResourceStrings.ResolveString(1898417481), ResourceStrings.ResolveString(1898442665), ResourceStrings.ResolveString(1898417473), ResourceStrings.ResolveString(1898417529),
        ResourceStrings.ResolveString(1898417521), ResourceStrings.ResolveString(1898417513), ResourceStrings.ResolveString(1898417505), ResourceStrings.ResolveString(1898417561), ResourceStrings.ResolveString(1898417553),
        ResourceStrings.ResolveString(1898438987), ResourceStrings.ResolveString(1898437367), ResourceStrings.ResolveString(1898417545), ResourceStrings.ResolveString(1898417537), ResourceStrings.ResolveString(1898417593),
        ResourceStrings.ResolveString(1898417585), ResourceStrings.ResolveString(1898420862), ResourceStrings.ResolveString(1898417577), ResourceStrings.ResolveString(1898417569), ResourceStrings.ResolveString(1898417625),
        ResourceStrings.ResolveString(1898417609), ResourceStrings.ResolveString(1898417603), ResourceStrings.ResolveString(1898417644), ResourceStrings.ResolveString(1898415722), ResourceStrings.ResolveString(1898415759),
        ResourceStrings.ResolveString(1898415792), ResourceStrings.ResolveString(1898415783), ResourceStrings.ResolveString(1898415919), ResourceStrings.ResolveString(1898415939), ResourceStrings.ResolveString(1898416041),
        ResourceStrings.ResolveString(1898416096), ResourceStrings.ResolveString(1898415159), ResourceStrings.ResolveString(1898415125), ResourceStrings.ResolveString(1898415111), ResourceStrings.ResolveString(1898415192),
        ResourceStrings.ResolveString(1898415140), ResourceStrings.ResolveString(1898415181), ResourceStrings.ResolveString(1898415228), ResourceStrings.ResolveString(1898415251), ResourceStrings.ResolveString(1898415217),
        ResourceStrings.ResolveString(1898415203), ResourceStrings.ResolveString(1898415232), ResourceStrings.ResolveString(1898415319), ResourceStrings.ResolveString(1898415285), ResourceStrings.ResolveString(1898415271),
        ResourceStrings.ResolveString(1898415300), ResourceStrings.ResolveString(1898415353), ResourceStrings.ResolveString(1898415368), ResourceStrings.ResolveString(1898415342), ResourceStrings.ResolveString(1898415384),
        ResourceStrings.ResolveString(1898415421), ResourceStrings.ResolveString(1898415399), ResourceStrings.ResolveString(1898415478), ResourceStrings.ResolveString(1898415444), ResourceStrings.ResolveString(1898415430),
        ResourceStrings.ResolveString(1898414828), ResourceStrings.ResolveString(1898414498), ResourceStrings.ResolveString(1898414606), ResourceStrings.ResolveString(1898414593), ResourceStrings.ResolveString(1898414670),
        ResourceStrings.ResolveString(1898414894), ResourceStrings.ResolveString(1898414910), ResourceStrings.ResolveString(1898414355), ResourceStrings.ResolveString(1898414561), ResourceStrings.ResolveString(1898415707),
        ResourceStrings.ResolveString(1898414416), ResourceStrings.ResolveString(1898415052), ResourceStrings.ResolveString(1898414142), ResourceStrings.ResolveString(1898427975), ResourceStrings.ResolveString(1898414239),
        ResourceStrings.ResolveString(1898414263), ResourceStrings.ResolveString(1898428022), ResourceStrings.ResolveString(1898414440), ResourceStrings.ResolveString(1898428005), ResourceStrings.ResolveString(1898428053),
        ResourceStrings.ResolveString(1898414631), ResourceStrings.ResolveString(1898414431), ResourceStrings.ResolveString(1898428032), ResourceStrings.ResolveString(1898428082), ResourceStrings.ResolveString(1898428066),
        ResourceStrings.ResolveString(1898428112), ResourceStrings.ResolveString(1898428105), ResourceStrings.ResolveString(1898414224), ResourceStrings.ResolveString(1898414301), ResourceStrings.ResolveString(1898428152),
        ResourceStrings.ResolveString(1898414280), ResourceStrings.ResolveString(1898414309), ResourceStrings.ResolveString(1898415021), ResourceStrings.ResolveString(1898414621), ResourceStrings.ResolveString(1898414382),
        ResourceStrings.ResolveString(1898428140), ResourceStrings.ResolveString(1898414681), ResourceStrings.ResolveString(1898428130), ResourceStrings.ResolveString(1898428172), ResourceStrings.ResolveString(1898414728),
        ResourceStrings.ResolveString(1898414951), ResourceStrings.ResolveString(1898414988), ResourceStrings.ResolveString(1898428160), ResourceStrings.ResolveString(1898415770), ResourceStrings.ResolveString(1898415747),
        ResourceStrings.ResolveString(1898415968), ResourceStrings.ResolveString(1898414244), ResourceStrings.ResolveString(1898414362), ResourceStrings.ResolveString(1898414847), ResourceStrings.ResolveString(1898414186),
        ResourceStrings.ResolveString(1898414749), ResourceStrings.ResolveString(1898414971), ResourceStrings.ResolveString(1898417433), ResourceStrings.ResolveString(1898417836), ResourceStrings.ResolveString(1898414525),
        ResourceStrings.ResolveString(1898428207), ResourceStrings.ResolveString(1898415512), ResourceStrings.ResolveString(1898416067), ResourceStrings.ResolveString(1898414640), ResourceStrings.ResolveString(1898414716),
        ResourceStrings.ResolveString(1898414772), ResourceStrings.ResolveString(1898414752), ResourceStrings.ResolveString(1898414797), ResourceStrings.ResolveString(1898414790), ResourceStrings.ResolveString(1898414817),
        ResourceStrings.ResolveString(1898414865), ResourceStrings.ResolveString(1898414883), ResourceStrings.ResolveString(1898414920), ResourceStrings.ResolveString(1898414979), ResourceStrings.ResolveString(1898415736),
        ResourceStrings.ResolveString(1898415828), ResourceStrings.ResolveString(1898415691), ResourceStrings.ResolveString(1898415814), ResourceStrings.ResolveString(1898415862), ResourceStrings.ResolveString(1898415851),
        ResourceStrings.ResolveString(1898415896), ResourceStrings.ResolveString(1898415882), ResourceStrings.ResolveString(1898415930), ResourceStrings.ResolveString(1898415964), ResourceStrings.ResolveString(1898415953),
        ResourceStrings.ResolveString(1898428253), ResourceStrings.ResolveString(1898415987), ResourceStrings.ResolveString(1898416010), ResourceStrings.ResolveString(1898416063), ResourceStrings.ResolveString(1898416089),
        ResourceStrings.ResolveString(1898414273), ResourceStrings.ResolveString(1898415040), ResourceStrings.ResolveString(1898415089), ResourceStrings.ResolveString(1898415077), ResourceStrings.ResolveString(1898414106),
        ResourceStrings.ResolveString(1898414094), ResourceStrings.ResolveString(1898414125), ResourceStrings.ResolveString(1898414112), ResourceStrings.ResolveString(1898414166), ResourceStrings.ResolveString(1898414145),
        ResourceStrings.ResolveString(1898414198), ResourceStrings.ResolveString(1898414210), ResourceStrings.ResolveString(1898414320), ResourceStrings.ResolveString(1898416021), ResourceStrings.ResolveString(1898415410),
        ResourceStrings.ResolveString(1898416115), ResourceStrings.ResolveString(1898415496), ResourceStrings.ResolveString(1898414514), ResourceStrings.ResolveString(1898414400), ResourceStrings.ResolveString(1898415622),
        ResourceStrings.ResolveString(1898416078), ResourceStrings.ResolveString(1898415467), ResourceStrings.ResolveString(1898414488), ResourceStrings.ResolveString(1898414551), ResourceStrings.ResolveString(1898415634),
        ResourceStrings.ResolveString(1898415672), ResourceStrings.ResolveString(1898414396), ResourceStrings.ResolveString(1898414583), ResourceStrings.ResolveString(1898415663), ResourceStrings.ResolveString(1898414458),
        ResourceStrings.ResolveString(1898414476), ResourceStrings.ResolveString(1898414539), ResourceStrings.ResolveString(1898428241), ResourceStrings.ResolveString(1898428229), ResourceStrings.ResolveString(1898428282),
        ResourceStrings.ResolveString(1898428271), ResourceStrings.ResolveString(1898428312), ResourceStrings.ResolveString(1898428303), ResourceStrings.ResolveString(1898428350), ResourceStrings.ResolveString(1898428339),
        ResourceStrings.ResolveString(1898428320), ResourceStrings.ResolveString(1898428373), ResourceStrings.ResolveString(1898428362),
    };

    /// <summary>
    /// Returns the stored array itself, so a caller who writes into it changes what FindName later
    /// sees.
    /// </summary>
    public CodeName[] GetRecords()
    {
        return this.__Names;
    }

    /// <summary>
    /// Returns the first 16-bit value read from the table, the same value Load tests to choose the
    /// name layout.
    /// </summary>
    public ushort GetPlatform()
    {
        return this.__Version;
    }

    /// <summary>
    /// Returns the second 16-bit value, which must be zero for Load to read names.
    /// </summary>
    public ushort GetEncoding()
    {
        return this.__NumGlyphs;
    }

    /// <summary>
    /// Returns the signed 16-bit value read right after the float.
    /// </summary>
    public short GetAscender()
    {
        return this.__italicAngle;
    }

    /// <summary>
    /// Returns the signed 16-bit value read after the one GetAscender returns.
    /// </summary>
    public short GetDescender()
    {
        return this.__underlinePosition;
    }

    /// <summary>
    /// Returns the float read third from the table.
    /// </summary>
    public float GetScale()
    {
        return this.__Angle;
    }

    /// <summary>
    /// Returns the first of the five unsigned 32-bit values.
    /// </summary>
    public uint GetRevision()
    {
        return this.__isFixedPitch;
    }

    /// <summary>
    /// Returns the second of the five unsigned 32-bit values.
    /// </summary>
    public uint GetTimestamp()
    {
        return this.__minMemType42;
    }

    /// <summary>
    /// Returns the third of the five unsigned 32-bit values.
    /// </summary>
    public uint GetMagic()
    {
        return this.__maxMemType42;
    }

    /// <summary>
    /// Returns the fourth of the five unsigned 32-bit values.
    /// </summary>
    public uint GetUnits()
    {
        return this.__minMemType1;
    }

    /// <summary>
    /// Returns the fifth and last of the unsigned 32-bit values.
    /// </summary>
    public uint GetExtent()
    {
        return this.__maxMemType1;
    }

    /// <summary>
    /// Looks up the table by a resolved tag string and returns null when the font lacks it, rather
    /// than throwing. The using block disposes the reader once parsing ends, including when parsing
    /// throws.
    /// </summary>
    public static NameTableRecord Load(FontFile2 font)
    {
        if (!font.TryOpenTable(ResourceStrings.ResolveString(1898428415), out ByteReader reader))
        {
            return null;
        }

        using (reader)
        {
            return Load(reader);
        }
    }

    /// <summary>
    /// Reads the fixed header strictly in stream order and then chooses the name list from the
    /// first two values. Outcomes: version 1 gives an empty list; version 2 with a second value of
    /// zero parses names; version 2 with any other second value, version 3 and version 0 all give
    /// an empty list; any version above 3 throws NotSupportedException.
    /// </summary>
    public static NameTableRecord Load(ByteReader reader)
    {
        ushort version = reader.lar();
        ushort numGlyphs = reader.lar();
        // The float sits between the unsigned and the signed 16-bit values, and reordering these
        // reads would shift every later field.
        float angle = reader.lao();
        short italicAngle = reader.lal();
        short underlinePosition = reader.lal();
        // Five consecutive unsigned 32-bit values follow, and their order fixes which getter
        // returns which value.
        uint isFixedPitch = reader.laz();
        uint minMemType42 = reader.laz();
        uint maxMemType42 = reader.laz();
        uint minMemType1 = reader.laz();
        uint maxMemType1 = reader.laz();

        // Starts as an empty array so that every path that skips name parsing still yields a
        // non-null list.
        CodeName[] names = new CodeName[0];
        if (version != 1)
        {
            if (version == 2 && numGlyphs == 0)
            {
                // The name count is a further 16-bit value after the fixed header, and it sizes
                // both the result array and the index list.
                ushort count = reader.lar();
                names = new CodeName[count];
                // All indexes are read before any inline string, because the inline strings follow
                // the whole index list in the stream.
                ushort[] indexes = reader.lat(count);

                ushort nameIndex;
                string name;
                for (int i = 0; i < count; i++)
                {
                    nameIndex = indexes[i];
                    // Indexes 0 to 257 select from the built-in table. Any higher index reads the
                    // next inline string, and the index value does not choose which string that
                    // is, so inline names are consumed in the order their indexes appear. Example:
                    // indexes [3, 258, 258] give built-in entry 3 and then two consecutive inline
                    // strings, which may differ even though both indexes are 258.
                    if (nameIndex <= 257)
                    {
                        name = __StandardMacNames[nameIndex];
                    }
                    else
                    {
                        // Each inline string is a one-byte length followed by that many bytes
                        // decoded as ASCII, so one name holds at most 255 characters.
                        byte length = reader.lah();
                        name = reader.lbc(length, Encoding.ASCII);
                    }

                    // The code stored with each name is its position in the list, not its name
                    // index, so FindName(i) returns the name of the i-th entry.
                    names[i] = new CodeName((ushort)i, name);
                }
            }
            else if (version > 3)
            {
                // The message joins the resolved table tag, the version and the second value;
                // version 3 does not reach this throw and keeps the empty list.
                throw new NotSupportedException($"{ResourceStrings.ResolveString(1898428415)}{ResourceStrings.ResolveString(1898428402)}{version}{ResourceStrings.ResolveString(1898442050)}{numGlyphs}{ResourceStrings.ResolveString(1898427423)}");
            }
        }

        return new NameTableRecord(version, numGlyphs, italicAngle, underlinePosition, angle, isFixedPitch, minMemType42, maxMemType42, minMemType1, maxMemType1, names);
    }

    /// <summary>
    /// Linear search that returns the name of the first record whose code equals the argument. It
    /// returns null when nothing matches, when the list is empty, or when the array is null, which
    /// only the constructor can cause. Since Load assigns codes 0 to count minus 1, any code
    /// outside that range yields null.
    /// </summary>
    public string FindName(int code)
    {
        CodeName[] records = this.GetRecords();
        if (records != null)
        {
            foreach (CodeName record in records)
            {
                if (record.GetCode() == code)
                {
                    return record.GetName();
                }
            }
        }

        return null;
    }
}
#nullable restore
