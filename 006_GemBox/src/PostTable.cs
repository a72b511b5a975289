/*
 * Parses a font's glyph-naming table into header values and a per-glyph name list, and looks names
 * up by glyph index. The static Load first asks the font source for the table and returns null
 * when it is absent, then reads the fixed header in stream order. Only version 2.0 carries names.
 * In that version a 16-bit index per glyph selects either one of 258 built-in names or a
 * length-prefixed ASCII string stored after the index array. Other versions up to major 3 give an
 * empty list, and higher major versions are rejected.
 */
using System;

internal sealed class PostTable : IBinaryLoadable
{
	/// <summary>
	/// Holds one entry per glyph for version 2.0 data and an empty array for other versions loaded
	/// through Load. The constructor itself accepts any array, including null, which GetGlyphName
	/// tolerates.
	/// </summary>
	private readonly GlyphNameEntry[] nameEntries;

	/// <summary>
	/// Read as two consecutive 16-bit values. Load chooses the name format from the pair and treats
	/// only major 2 with minor 0 as carrying names.
	/// </summary>
	private readonly ushort majorVersion;

	private readonly ushort minorVersion;

	private readonly short underlinePosition;

	private readonly short underlineThickness;

	private readonly float italicAngle;

	/// <summary>
	/// Kept as the raw 32-bit value; nothing here turns it into a flag.
	/// </summary>
	private readonly uint isFixedPitch;

	/// <summary>
	/// This value and the three memory values after it are read and stored verbatim; this class
	/// does not interpret them.
	/// </summary>
	private readonly uint minMemType42;

	private readonly uint maxMemType42;

	private readonly uint minMemType1;

	private readonly uint maxMemType1;

	/// <summary>
	/// Built-in names addressed by position: exactly 258 entries, at indices 0 to 257, which is why
	/// Load treats 257 as the highest built-in index. Inserting, removing or reordering an entry
	/// would shift the name of every glyph that refers to a later position.
	/// </summary>
	private static readonly string[] standardGlyphNames = new string[] {
		ResourceStrings.GetString(-1865263574),
		ResourceStrings.GetString(-1865271144),
		ResourceStrings.GetString(-1865271156),
		ResourceStrings.GetString(-1865263588),
		ResourceStrings.GetString(-1865263616),
		ResourceStrings.GetString(-1865263501),
		ResourceStrings.GetString(-1865263516),
		ResourceStrings.GetString(-1865263533),
		ResourceStrings.GetString(-1865263546),
		ResourceStrings.GetString(-1865263544),
		ResourceStrings.GetString(-1865263919),
		ResourceStrings.GetString(-1865263465),
		ResourceStrings.GetString(-1865263481),
		ResourceStrings.GetString(-1865263370),
		ResourceStrings.GetString(-1865263385),
		ResourceStrings.GetString(-1865263380),
		ResourceStrings.GetString(-1865263408),
		ResourceStrings.GetString(-1865263421),
		ResourceStrings.GetString(-1865263818),
		ResourceStrings.GetString(-1865263814),
		ResourceStrings.GetString(-1865263825),
		ResourceStrings.GetString(-1865263851),
		ResourceStrings.GetString(-1865263845),
		ResourceStrings.GetString(-1865263857),
		ResourceStrings.GetString(-1865263756),
		ResourceStrings.GetString(-1865263751),
		ResourceStrings.GetString(-1865263761),
		ResourceStrings.GetString(-1865263789),
		ResourceStrings.GetString(-1865263801),
		ResourceStrings.GetString(-1865263796),
		ResourceStrings.GetString(-1865263696),
		ResourceStrings.GetString(-1865263712),
		ResourceStrings.GetString(-1865263723),
		ResourceStrings.GetString(-1865263719),
		ResourceStrings.GetString(-1865263733),
		ResourceStrings.GetString(-1865263620),
		ResourceStrings.GetString(-1865222029),
		ResourceStrings.GetString(-1865220471),
		ResourceStrings.GetString(-1865220367),
		ResourceStrings.GetString(-1865223779),
		ResourceStrings.GetString(-1865223686),
		ResourceStrings.GetString(-1865223737),
		ResourceStrings.GetString(-1865224156),
		ResourceStrings.GetString(-1865224191),
		ResourceStrings.GetString(-1865224082),
		ResourceStrings.GetString(-1865224117),
		ResourceStrings.GetString(-1865224024),
		ResourceStrings.GetString(-1865223947),
		ResourceStrings.GetString(-1865223982),
		ResourceStrings.GetString(-1865222337),
		ResourceStrings.GetString(-1865222372),
		ResourceStrings.GetString(-1865222279),
		ResourceStrings.GetString(-1865222330),
		ResourceStrings.GetString(-1865222237),
		ResourceStrings.GetString(-1865222272),
		ResourceStrings.GetString(-1865222163),
		ResourceStrings.GetString(-1865222198),
		ResourceStrings.GetString(-1865222633),
		ResourceStrings.GetString(-1865222540),
		ResourceStrings.GetString(-1865222575),
		ResourceStrings.GetString(-1865222466),
		ResourceStrings.GetString(-1865222501),
		ResourceStrings.GetString(-1865263645),
		ResourceStrings.GetString(-1865263663),
		ResourceStrings.GetString(-1865263679),
		ResourceStrings.GetString(-1865264066),
		ResourceStrings.GetString(-1865264084),
		ResourceStrings.GetString(-1865266676),
		ResourceStrings.GetString(-1865222754),
		ResourceStrings.GetString(-1865222661),
		ResourceStrings.GetString(-1865222696),
		ResourceStrings.GetString(-1865223131),
		ResourceStrings.GetString(-1865223166),
		ResourceStrings.GetString(-1865223057),
		ResourceStrings.GetString(-1865223092),
		ResourceStrings.GetString(-1865222999),
		ResourceStrings.GetString(-1865222922),
		ResourceStrings.GetString(-1865222957),
		ResourceStrings.GetString(-1865225424),
		ResourceStrings.GetString(-1865225443),
		ResourceStrings.GetString(-1865225350),
		ResourceStrings.GetString(-1865225401),
		ResourceStrings.GetString(-1865225308),
		ResourceStrings.GetString(-1865225343),
		ResourceStrings.GetString(-1865225234),
		ResourceStrings.GetString(-1865225269),
		ResourceStrings.GetString(-1865225688),
		ResourceStrings.GetString(-1865225611),
		ResourceStrings.GetString(-1865225646),
		ResourceStrings.GetString(-1865225537),
		ResourceStrings.GetString(-1865225572),
		ResourceStrings.GetString(-1865225479),
		ResourceStrings.GetString(-1865225530),
		ResourceStrings.GetString(-1865225949),
		ResourceStrings.GetString(-1865264117),
		ResourceStrings.GetString(-1865264005),
		ResourceStrings.GetString(-1865264031),
		ResourceStrings.GetString(-1865264048),
		ResourceStrings.GetString(-1865266982),
		ResourceStrings.GetString(-1865265347),
		ResourceStrings.GetString(-1865265388),
		ResourceStrings.GetString(-1865265403),
		ResourceStrings.GetString(-1865265251),
		ResourceStrings.GetString(-1865265183),
		ResourceStrings.GetString(-1865265637),
		ResourceStrings.GetString(-1865265596),
		ResourceStrings.GetString(-1865265515),
		ResourceStrings.GetString(-1865265481),
		ResourceStrings.GetString(-1865265499),
		ResourceStrings.GetString(-1865265524),
		ResourceStrings.GetString(-1865265512),
		ResourceStrings.GetString(-1865265409),
		ResourceStrings.GetString(-1865265440),
		ResourceStrings.GetString(-1865265871),
		ResourceStrings.GetString(-1865265453),
		ResourceStrings.GetString(-1865265471),
		ResourceStrings.GetString(-1865265884),
		ResourceStrings.GetString(-1865265803),
		ResourceStrings.GetString(-1865265897),
		ResourceStrings.GetString(-1865265915),
		ResourceStrings.GetString(-1865265800),
		ResourceStrings.GetString(-1865265813),
		ResourceStrings.GetString(-1865265732),
		ResourceStrings.GetString(-1865265826),
		ResourceStrings.GetString(-1865265844),
		ResourceStrings.GetString(-1865265745),
		ResourceStrings.GetString(-1865265787),
		ResourceStrings.GetString(-1865265706),
		ResourceStrings.GetString(-1865265784),
		ResourceStrings.GetString(-1865265690),
		ResourceStrings.GetString(-1865266352),
		ResourceStrings.GetString(-1865267198),
		ResourceStrings.GetString(-1865263938),
		ResourceStrings.GetString(-1865263965),
		ResourceStrings.GetString(-1865263874),
		ResourceStrings.GetString(-1865266274),
		ResourceStrings.GetString(-1865266258),
		ResourceStrings.GetString(-1865266767),
		ResourceStrings.GetString(-1865267133),
		ResourceStrings.GetString(-1865267063),
		ResourceStrings.GetString(-1865266700),
		ResourceStrings.GetString(-1865266576),
		ResourceStrings.GetString(-1865266514),
		ResourceStrings.GetString(-1865271067),
		ResourceStrings.GetString(-1865266483),
		ResourceStrings.GetString(-1865266923),
		ResourceStrings.GetString(-1865271082),
		ResourceStrings.GetString(-1865266724),
		ResourceStrings.GetString(-1865271097),
		ResourceStrings.GetString(-1865269449),
		ResourceStrings.GetString(-1865263995),
		ResourceStrings.GetString(-1865266803),
		ResourceStrings.GetString(-1865269468),
		ResourceStrings.GetString(-1865269486),
		ResourceStrings.GetString(-1865269502),
		ResourceStrings.GetString(-1865269388),
		ResourceStrings.GetString(-1865269381),
		ResourceStrings.GetString(-1865266892),
		ResourceStrings.GetString(-1865266929),
		ResourceStrings.GetString(-1865269396),
		ResourceStrings.GetString(-1865266820),
		ResourceStrings.GetString(-1865266873),
		ResourceStrings.GetString(-1865266657),
		ResourceStrings.GetString(-1865264049),
		ResourceStrings.GetString(-1865266786),
		ResourceStrings.GetString(-1865269424),
		ResourceStrings.GetString(-1865263989),
		ResourceStrings.GetString(-1865269438),
		ResourceStrings.GetString(-1865269328),
		ResourceStrings.GetString(-1865266372),
		ResourceStrings.GetString(-1865266235),
		ResourceStrings.GetString(-1865266640),
		ResourceStrings.GetString(-1865269340),
		ResourceStrings.GetString(-1865266998),
		ResourceStrings.GetString(-1865265375),
		ResourceStrings.GetString(-1865265212),
		ResourceStrings.GetString(-1865266920),
		ResourceStrings.GetString(-1865266870),
		ResourceStrings.GetString(-1865266323),
		ResourceStrings.GetString(-1865266470),
		ResourceStrings.GetString(-1865263921),
		ResourceStrings.GetString(-1865266199),
		ResourceStrings.GetString(-1865264101),
		ResourceStrings.GetString(-1865263432),
		ResourceStrings.GetString(-1865267153),
		ResourceStrings.GetString(-1865269347),
		ResourceStrings.GetString(-1865265716),
		ResourceStrings.GetString(-1865265567),
		ResourceStrings.GetString(-1865263980),
		ResourceStrings.GetString(-1865263904),
		ResourceStrings.GetString(-1865266392),
		ResourceStrings.GetString(-1865266428),
		ResourceStrings.GetString(-1865266305),
		ResourceStrings.GetString(-1865266330),
		ResourceStrings.GetString(-1865266365),
		ResourceStrings.GetString(-1865266253),
		ResourceStrings.GetString(-1865266303),
		ResourceStrings.GetString(-1865266180),
		ResourceStrings.GetString(-1865266655),
		ResourceStrings.GetString(-1865266964),
		ResourceStrings.GetString(-1865265400),
		ResourceStrings.GetString(-1865266951),
		ResourceStrings.GetString(-1865265306),
		ResourceStrings.GetString(-1865265322),
		ResourceStrings.GetString(-1865265319),
		ResourceStrings.GetString(-1865265332),
		ResourceStrings.GetString(-1865265222),
		ResourceStrings.GetString(-1865265238),
		ResourceStrings.GetString(-1865265280),
		ResourceStrings.GetString(-1865265165),
		ResourceStrings.GetString(-1865269361),
		ResourceStrings.GetString(-1865265199),
		ResourceStrings.GetString(-1865265606),
		ResourceStrings.GetString(-1865265619),
		ResourceStrings.GetString(-1865265653),
		ResourceStrings.GetString(-1865266845),
		ResourceStrings.GetString(-1865266588),
		ResourceStrings.GetString(-1865266605),
		ResourceStrings.GetString(-1865266617),
		ResourceStrings.GetString(-1865266614),
		ResourceStrings.GetString(-1865266498),
		ResourceStrings.GetString(-1865266529),
		ResourceStrings.GetString(-1865266556),
		ResourceStrings.GetString(-1865266442),
		ResourceStrings.GetString(-1865266461),
		ResourceStrings.GetString(-1865266474),
		ResourceStrings.GetString(-1865266910),
		ResourceStrings.GetString(-1865266860),
		ResourceStrings.GetString(-1865265609),
		ResourceStrings.GetString(-1865265774),
		ResourceStrings.GetString(-1865265583),
		ResourceStrings.GetString(-1865266116),
		ResourceStrings.GetString(-1865267182),
		ResourceStrings.GetString(-1865266716),
		ResourceStrings.GetString(-1865267034),
		ResourceStrings.GetString(-1865265538),
		ResourceStrings.GetString(-1865265703),
		ResourceStrings.GetString(-1865266740),
		ResourceStrings.GetString(-1865267083),
		ResourceStrings.GetString(-1865267022),
		ResourceStrings.GetString(-1865267028),
		ResourceStrings.GetString(-1865266784),
		ResourceStrings.GetString(-1865267115),
		ResourceStrings.GetString(-1865267043),
		ResourceStrings.GetString(-1865266710),
		ResourceStrings.GetString(-1865267152),
		ResourceStrings.GetString(-1865267079),
		ResourceStrings.GetString(-1865269261),
		ResourceStrings.GetString(-1865269273),
		ResourceStrings.GetString(-1865269270),
		ResourceStrings.GetString(-1865269283),
		ResourceStrings.GetString(-1865269300),
		ResourceStrings.GetString(-1865269699),
		ResourceStrings.GetString(-1865269714),
		ResourceStrings.GetString(-1865269743),
		ResourceStrings.GetString(-1865269756),
		ResourceStrings.GetString(-1865269641),
		ResourceStrings.GetString(-1865269638)
	};

	/// <summary>
	/// Stores every value as given, without validation, so a hand-built table can carry any version
	/// and any entry list.
	/// </summary>
	public PostTable(ushort majorVersion, ushort minorVersion, short underlinePosition, short underlineThickness, float italicAngle, uint isFixedPitch, uint minMemType42, uint maxMemType42, uint minMemType1, uint maxMemType1, GlyphNameEntry[] nameEntries)
	{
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
		this.nameEntries = nameEntries;
	}

	/// <summary>
	/// Returns the stored array itself, not a copy, so changes a caller makes to it are visible to
	/// this table.
	/// </summary>
	public GlyphNameEntry[] GetNameEntries()
	{
		return this.nameEntries;
	}

	public ushort GetMajorVersion()
	{
		return this.majorVersion;
	}

	public ushort GetMinorVersion()
	{
		return this.minorVersion;
	}

	public short GetUnderlinePosition()
	{
		return this.underlinePosition;
	}

	public short GetUnderlineThickness()
	{
		return this.underlineThickness;
	}

	public float GetItalicAngle()
	{
		return this.italicAngle;
	}

	public uint GetIsFixedPitch()
	{
		return this.isFixedPitch;
	}

	public uint GetMinMemType42()
	{
		return this.minMemType42;
	}

	public uint GetMaxMemType42()
	{
		return this.maxMemType42;
	}

	public uint GetMinMemType1()
	{
		return this.minMemType1;
	}

	public uint GetMaxMemType1()
	{
		return this.maxMemType1;
	}

	/// <summary>
	/// A missing table yields null rather than an exception. When the table is present, the reader
	/// is disposed after parsing even if parsing throws, and the exception still reaches the
	/// caller.
	/// </summary>
	public static PostTable Load(IFontSource source)
	{
		BigEndianReader reader = default;
		PostTable result;
		if (!source.TryOpenTable(ResourceStrings.GetString(-1865269651), out reader))
		{
			result = null;
		}
		else
		{
			using (reader)
			{
				result = PostTable.Load(reader);
			}
		}

		return result;
	}

	public static PostTable Load(BigEndianReader reader)
	{
		// Header fields must be read exactly in this order, because each call advances the reader;
		// moving one call would misassign every later field.
		ushort majorVersion = reader.ReadEnumUInt16();
		int index;
		ushort minorVersion = reader.ReadEnumUInt16();
		GlyphNameEntry[] entries;
		ushort glyphCount;
		ushort nameIndex;
		string name;
		// Read through ReadFixed16 and stored as a float; the two underline values follow as
		// signed 16-bit numbers.
		float italicAngle = reader.ReadFixed16();
		short underlinePosition = reader.ReadInt16Value();
		short underlineThickness = reader.ReadInt16Value();
		uint isFixedPitch = reader.ReadUInt32();
		uint minMemType42 = reader.ReadUInt32();
		uint maxMemType42 = reader.ReadUInt32();
		uint minMemType1 = reader.ReadUInt32();
		uint maxMemType1 = reader.ReadUInt32();
		// Starting with an empty list means that every version not handled below produces an empty
		// array instead of null. That covers 1.0, major 2 with a non-zero minor, major 3 and major
		// 0.
		entries = new GlyphNameEntry[0];
		if (majorVersion != 1)
		{
			if (majorVersion == 2 && minorVersion == 0)
			{
				// The glyph count sizes both the entry array and the index array read right after
				// it. A count of 0 reads no indices and no strings.
				glyphCount = reader.ReadEnumUInt16();
				entries = new GlyphNameEntry[(int)glyphCount];
				// One 16-bit name index per glyph, in glyph order.
				ushort[] nameIndices = reader.ReadUInt16Array((int)glyphCount);
				// First pass: the highest index above 257, minus 257, is the number of custom
				// strings stored. For indices {3, 258, 261}, 261 - 257 = 4, so four strings are
				// read even though only two are referenced.
				int customCount = 0;
				for (index = 0; index < (int)glyphCount; index++)
				{
					// Built-in indices, 257 or less, never raise the count.
					if (nameIndices[index] > 257 && nameIndices[index] - 257 > customCount)
					{
						customCount = nameIndices[index] - 257;
					}
				}

				// Custom strings follow the index array back to back, each one a length byte
				// followed by that many ASCII bytes, so a string holds at most 255 characters.
				// They must be read in order, because each string starts where the previous one
				// ends.
				string[] customNames = new string[customCount];
				for (index = 0; index < customCount; index++)
				{
					byte length = reader.ReadByte();
					customNames[index] = reader.ReadString(length, System.Text.Encoding.ASCII);
				}

				// Second pass: resolve each glyph's index to a name now that all custom strings
				// are known.
				for (index = 0; index < (int)glyphCount; index++)
				{
					nameIndex = nameIndices[index];
					// Indices 0 to 257 map to the built-in names. Anything higher selects the
					// custom string at position (index - 258) in the stream, so glyphs may share a
					// custom name and reference custom names in any order.
					if (nameIndex <= 257)
					{
						// Positions 0 to 257 always exist in the built-in table, so this lookup
						// cannot go out of range.
						name = PostTable.standardGlyphNames[(int)nameIndex];
					}
					else
					{
						// Index 258 selects the first custom string. The count computed above
						// makes the largest index land on the last string read, so this lookup
						// cannot go out of range either.
						name = customNames[(int)nameIndex - 258];
					}

					// The stored index is the glyph's position. glyphCount is 16-bit, so the cast
					// to ushort never truncates.
					entries[index] = new GlyphNameEntry((ushort)index, name);
				}
			}
			else if (majorVersion > 3)
			{
				// Major versions above 3 are refused with NotSupportedException. Its message
				// carries the same table-name resource string that Load(IFontSource) opens, plus
				// both version parts.
				throw new System.NotSupportedException($"{ResourceStrings.GetString(-1865269651)}{ResourceStrings.GetString(-1865269678)}{majorVersion}{ResourceStrings.GetString(-1865223385)}{minorVersion}{ResourceStrings.GetString(-1865269683)}");
			}
		}

		// Every header value is returned whatever the version; only the entry list depends on it.
		return new PostTable(majorVersion, minorVersion, underlinePosition, underlineThickness, italicAngle, isFixedPitch, minMemType42, maxMemType42, minMemType1, maxMemType1, entries);
	}

	/// <summary>
	/// Searches by the stored glyph index and returns the first match. The result is null when
	/// nothing matches or the list is null. The search is linear in the entry count.
	/// </summary>
	public string GetGlyphName(int glyphIndex)
	{
		string result = null;
		// A null list, possible only through the constructor, yields null.
		if (this.GetNameEntries() != null)
		{
			GlyphNameEntry[] array = this.GetNameEntries();
			foreach (GlyphNameEntry entry in array)
			{
				// Compares against the index stored in each entry, not the array position. For
				// lists built by Load the two agree, so glyph 5 is found at position 5.
				if (entry.GetIndex() == glyphIndex)
				{
					result = entry.GetName();
					break;
				}
			}
		}

		return result;
	}
}
