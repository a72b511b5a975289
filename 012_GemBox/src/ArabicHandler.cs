/// <summary>
/// Converts between an XML font family description and a FontFamilyWriter holding baseline, line
/// spacing, localized family names, typefaces and character maps. Load opens the font's stream and
/// passes it to ReadFromStream, which accepts either a family element as the root or a wrapper
/// element whose versioned entries are matched against the running Windows version. ReadFamily
/// reads the family attributes and then its sections, handing each entry to ReadFamilyName,
/// ReadTypeface (which in turn uses ReadDeviceFontCharacter) and ReadFamilyMap. WriteToStream goes
/// the other way through WriteFamily and the matching Write helpers, using the same element and
/// attribute names the readers look for.
/// </summary>
internal sealed class ArabicHandler : IScriptHandler
{
	public ArabicHandler()
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly string[] referencedFiles = new string[]{StringResources.GetString(1104274416)};
	[System.Runtime.CompilerServices.SpecialName]
	public override System.Collections.Generic.IEnumerable<string> ReferencedFiles()
	{
		return ArabicHandler.referencedFiles;
	}

	public override FontFile2 Load(FontBase font)
	{
		// The stream is disposed as soon as ReadFromStream returns or throws, so everything the
		// parse needs from it has to be read before Load returns.
		using (System.IO.Stream stream = font.OpenStream())
		{
			return ArabicHandler.ReadFromStream(stream, font);
		}
	}

	public static FontFamilyWriter ReadFromStream(System.IO.Stream stream, FontBase font)
	{
		using (System.Xml.XmlReader reader = XmlExtensions.CreateReader(stream))
		{
			// IsStartElement calls MoveToContent first, so a leading XML declaration, comments and
			// whitespace are passed over before the root element is tested.
			if (reader.IsStartElement(StringResources.GetString(1104274415), StringResources.GetString(1104274206)))
			{
				return ArabicHandler.ReadFamily(reader, font);
			}

			if (reader.IsStartElement(StringResources.GetString(1104274264), StringResources.GetString(1104274206)))
			{
				System.OperatingSystem os = System.Environment.OSVersion;
				// On any platform other than Win32NT the versioned entries are not examined at
				// all, and control falls through to the error below.
				if (os.Platform == System.PlatformID.Win32NT)
				{
					// Read visits every following node in document order, not only direct
					// children. The first node whose version TryGetVersion reports and is not
					// above the OS version wins, even if a later entry is a closer match. For
					// example, on OS 10.0 an entry marked 6.1 that comes before a 10.0 entry is
					// the one used.
					while (reader.Read())
					{
						if (XmlExtensions.TryGetVersion(reader, out System.Version version) && os.Version.CompareTo(version) >= 0)
						{
							return ArabicHandler.ReadFamily(reader, font);
						}
					}
				}

				// Reached when no entry qualifies or the platform is not Windows NT. The message
				// is formatted with the invariant culture and includes the OS version.
				throw XmlExtensions.CreateError(reader, string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResources.GetString(1104274301), new object[]{StringResources.GetString(1104274415), StringResources.GetString(1104274264), StringResources.GetString(1104273574), os}), null);
			}

			// Any root other than the two accepted elements is rejected.
			throw XmlExtensions.CreateUnexpectedElementError(reader);
		}
	}

	public static void WriteToStream(System.IO.Stream stream, FontFamilyWriter family)
	{
		// Disposing the XmlWriter at the end of the block flushes the written family into the
		// stream.
		using (System.Xml.XmlWriter writer = XmlExtensions.CreateWriter(stream))
		{
			ArabicHandler.WriteFamily(writer, family);
		}
	}

	/// <summary>
	/// Expects the reader on the family start element and leaves it just past that element. Throws
	/// unless at least one family name and one map were read; a missing typefaces section yields an
	/// empty list.
	/// </summary>
	private static FontFamilyWriter ReadFamily(System.Xml.XmlReader reader, FontBase font)
	{
		// Both metrics stay 0 when their attributes are absent.
		double baseline = 0d;
		double lineSpacing = 0d;
		// The collections stay null until their section is seen, which lets the checks after the
		// loop tell a missing section from a filled one.
		System.Collections.Generic.Dictionary<ColorSpec, string> familyNames = null;
		System.Collections.Generic.List<FontSource> typefaces = null;
		System.Collections.Generic.List<FontMap> maps = null;
		// Attributes in the default namespace must be one of three known names; attributes in any
		// other namespace are allowed only when IsSpecialNamespace accepts them.
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (XmlExtensions.IsDefaultNamespace(reader))
				{
					string attributeName = reader.LocalName;
					if (attributeName == StringResources.GetString(1104275484))
					{
						baseline = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104321409))
					{
						lineSpacing = XmlExtensions.ReadDouble(reader);
					}
					else if (reader.LocalName != StringResources.GetString(1104273574))
					{
						throw XmlExtensions.CreateUnexpectedAttributeError(reader);
					}
				}
				else if (!XmlExtensions.IsSpecialNamespace(reader))
				{
					throw XmlExtensions.CreateUnexpectedAttributeError(reader);
				}
			} while (reader.MoveToNextAttribute());

			// Returns the reader from the attributes to the element itself, so IsEmptyElement and
			// Read below act on the element.
			reader.MoveToElement();
		}

		if (reader.IsEmptyElement)
		{
			// A self-closing family has no sections, so the name and map checks below will throw.
			reader.Read();
		}
		else
		{
			reader.Read();
			// MoveToContent skips whitespace, comments and processing instructions, so the loop
			// sees only elements, text and the closing tag.
			while (reader.MoveToContent() != System.Xml.XmlNodeType.EndElement)
			{
				// Only elements in the family namespace are dispatched. Text and elements from
				// other namespaces are skipped together with their subtrees.
				if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.NamespaceURI == StringResources.GetString(1104274206))
				{
					// Captured before Read, because after Read the reader no longer sits on this
					// element.
					bool isEmpty = reader.IsEmptyElement;
					string elementName = reader.LocalName;
					if (elementName == StringResources.GetString(1104273577))
					{
						XmlExtensions.ValidateAttributes(reader);
						reader.Read();
						if (!isEmpty)
						{
							// If a section appears more than once, each occurrence starts a new
							// collection, and only the last one is kept.
							familyNames = new System.Collections.Generic.Dictionary<ColorSpec, string>();
							// Reading stops at the first node that is not a family-name element.
							// ReadEndElement then needs the section's closing tag, so any other
							// content inside the section raises an error.
							while (reader.IsStartElement(StringResources.GetString(1104273411), StringResources.GetString(1104273462)))
							{
								System.Collections.Generic.KeyValuePair<ColorSpec, string> familyName = ArabicHandler.ReadFamilyName(reader);
								// Dictionary.Add throws when two names share the same key.
								familyNames.Add(familyName.Key, familyName.Value);
							}

							reader.ReadEndElement();
						}
					}
					else if (elementName == StringResources.GetString(1104273612))
					{
						XmlExtensions.ValidateAttributes(reader);
						reader.Read();
						if (!isEmpty)
						{
							typefaces = new System.Collections.Generic.List<FontSource>();
							while (reader.IsStartElement(StringResources.GetString(1104273477), StringResources.GetString(1104274206)))
							{
								DefaultItem typeface = ArabicHandler.ReadTypeface(reader);
								// A typeface whose face is already present throws. Otherwise it
								// goes in at the index the search reports, so the list follows the
								// search's order by face rather than the document order.
								if (ListExtensions.BinarySearch<FontSource, FaceProperties>(typefaces, typeface.Face(), out int index))
								{
									throw new System.ArgumentException(StringResources.GetString(1104275557));
								}

								typefaces.Insert(index, typeface);
							}

							reader.ReadEndElement();
						}
					}
					else if (elementName == StringResources.GetString(1104273647))
					{
						XmlExtensions.ValidateAttributes(reader);
						reader.Read();
						if (!isEmpty)
						{
							maps = new System.Collections.Generic.List<FontMap>();
							while (reader.IsStartElement(StringResources.GetString(1104269442), StringResources.GetString(1104274206)))
							{
								FontMap map = ArabicHandler.ReadFamilyMap(reader);
								ItemCollection.ValidateItem(map);
								// Caps the number of maps. With 65533 maps the check sees 65534
								// and the map is added; with 65534 it sees 65535 and throws. So at
								// most 65534 maps can be read.
								if (maps.Count + 1 >= 65535)
								{
									throw new System.InvalidOperationException(StringResources.GetString(1104274013));
								}

								maps.Add(map);
							}

							reader.ReadEndElement();
						}
					}
					else
					{
						throw XmlExtensions.CreateUnexpectedElementError(reader);
					}
				}
				else
				{
					reader.Skip();
				}
			}

			// Consumes the family's closing tag, so the reader ends up after the family element.
			reader.ReadEndElement();
		}

		// An empty names section is rejected in the same way as a missing one.
		if (familyNames == null || familyNames.Count == 0)
		{
			throw XmlExtensions.CreateInvalidValueError(reader, StringResources.GetString(1104273411));
		}

		if (maps == null || maps.Count == 0)
		{
			throw XmlExtensions.CreateInvalidValueError(reader, StringResources.GetString(1104269442));
		}

		if (typefaces != null)
		{
			// Trimming frees spare list capacity before the lists are handed to the family.
			typefaces.TrimExcess();
		}

		maps.TrimExcess();
		// A missing typefaces section becomes an empty array, so the family never gets a null
		// typeface list.
		return new FontFamilyWriter(baseline, lineSpacing, new ReadOnlyDictionaryWrapper(familyNames, true), (System.Collections.Generic.IList<FontSource>) typefaces ?? System.Array.Empty<FontSource>(), maps, font);
	}

	private static void WriteFamily(System.Xml.XmlWriter writer, FontFamilyWriter family)
	{
		// Writes the family element with fixed attributes followed by the two metrics. The names
		// and maps sections are always written, while the typefaces section appears only when
		// there are typefaces.
		writer.WriteStartElement(StringResources.GetString(1104274415), StringResources.GetString(1104274206));
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273520), string.Empty, StringResources.GetString(1104274206));
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104342040), StringResources.GetString(1104273508), StringResources.GetString(1104273792));
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273885), StringResources.GetString(1104273508), StringResources.GetString(1104273462));
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104275484), (string) null, family.GetBaseline());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104321409), (string) null, family.GetLineSpacing());
		writer.WriteStartElement(StringResources.GetString(1104273577), StringResources.GetString(1104274206));
		foreach (System.Collections.Generic.KeyValuePair<ColorSpec, string> familyName in family.GetFamilyNames())
		{
			ArabicHandler.WriteFamilyName(writer, familyName);
		}

		writer.WriteEndElement();
		// Leaving out the empty typefaces section is harmless, because ReadFamily turns a missing
		// section into an empty list.
		if (family.GetTypefaces().Count > 0)
		{
			writer.WriteStartElement(StringResources.GetString(1104273612), StringResources.GetString(1104274206));
			foreach (FontSource typeface in family.GetTypefaces())
			{
				ArabicHandler.WriteTypeface(writer, typeface);
			}

			writer.WriteEndElement();
		}

		writer.WriteStartElement(StringResources.GetString(1104273647), StringResources.GetString(1104274206));
		foreach (FontMap map in family.GetMaps())
		{
			ArabicHandler.WriteFamilyMap(writer, map);
		}

		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads a single family-name element. Its key attribute, matched by both namespace and local
	/// name, is required. The element text becomes the value and must not be empty.
	/// </summary>
	private static System.Collections.Generic.KeyValuePair<ColorSpec, string> ReadFamilyName(System.Xml.XmlReader reader)
	{
		ColorSpec language = null;
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (reader.NamespaceURI == StringResources.GetString(1104273792) && reader.LocalName == StringResources.GetString(1104273856))
				{
					language = XmlExtensions.ReadColorSpec(reader);
				}
				else if (!XmlExtensions.IsSpecialNamespace(reader))
				{
					throw XmlExtensions.CreateUnexpectedAttributeError(reader);
				}
			} while (reader.MoveToNextAttribute());

			reader.MoveToElement();
		}

		if (language == null)
		{
			throw XmlExtensions.CreateUnknownNameError(reader, StringResources.GetString(1104273856));
		}

		// ReadElementContentAsString returns the text and moves past the closing tag, which leaves
		// the reader on the next sibling for the loop in ReadFamily.
		string name = reader.ReadElementContentAsString();
		if (string.IsNullOrEmpty(name))
		{
			throw XmlExtensions.CreateInvalidValueError(reader, StringResources.GetString(1104273411));
		}

		return new System.Collections.Generic.KeyValuePair<ColorSpec, string>(language, name);
	}

	private static void WriteFamilyName(System.Xml.XmlWriter writer, System.Collections.Generic.KeyValuePair<ColorSpec, string> familyName)
	{
		writer.WriteStartElement(StringResources.GetString(1104273411), StringResources.GetString(1104273462));
		// The key is written under the same namespace and attribute name that ReadFamilyName
		// accepts.
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273856), StringResources.GetString(1104273792), familyName.Key);
		writer.WriteValue(familyName.Value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Any attribute not given keeps its default: Normal style, weight and stretch, zero for the
	/// six metrics, and no device font name.
	/// </summary>
	private static DefaultItem ReadTypeface(System.Xml.XmlReader reader)
	{
		FontFlags style = GemBox.Drawing.FontStyles.Normal;
		FontWeightValue weight = GemBox.Drawing.FontWeights.Normal;
		FontStretchValue stretch = GemBox.Drawing.FontStretches.Normal;
		double underlinePosition = 0d;
		double underlineThickness = 0d;
		double strikethroughPosition = 0d;
		double strikethroughThickness = 0d;
		double capsHeight = 0d;
		double xHeight = 0d;
		string deviceFontName = null;
		ItemStyle characters = null;
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (XmlExtensions.IsDefaultNamespace(reader))
				{
					string attributeName = reader.LocalName;
					if (attributeName == StringResources.GetString(1104273866))
					{
						// Style, weight and stretch are parsed from the trimmed attribute text,
						// and a value that fails to parse throws.
						if (!GemBox.Drawing.FontStyles.TryParse(XmlExtensions.ReadTrimmedValue(reader), out style))
						{
							throw XmlExtensions.CreateUnexpectedNodeError(reader, null);
						}
					}
					else if (attributeName == StringResources.GetString(1104346920))
					{
						if (!GemBox.Drawing.FontWeights.TryParse(XmlExtensions.ReadTrimmedValue(reader), out weight))
						{
							throw XmlExtensions.CreateUnexpectedNodeError(reader, null);
						}
					}
					else if (attributeName == StringResources.GetString(1104273918))
					{
						if (!GemBox.Drawing.FontStretches.TryParse(XmlExtensions.ReadTrimmedValue(reader), out stretch))
						{
							throw XmlExtensions.CreateUnexpectedNodeError(reader, null);
						}
					}
					else if (attributeName == StringResources.GetString(1104347002))
					{
						underlinePosition = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104346258))
					{
						underlineThickness = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104275490))
					{
						strikethroughPosition = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104275526))
					{
						strikethroughThickness = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104275469))
					{
						capsHeight = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104275516))
					{
						xHeight = XmlExtensions.ReadDouble(reader);
					}
					else if (attributeName == StringResources.GetString(1104273900))
					{
						deviceFontName = XmlExtensions.ReadTrimmedValue(reader);
					}
					else
					{
						throw XmlExtensions.CreateUnexpectedAttributeError(reader);
					}
				}
				else if (!XmlExtensions.IsSpecialNamespace(reader))
				{
					throw XmlExtensions.CreateUnexpectedAttributeError(reader);
				}
			} while (reader.MoveToNextAttribute());

			reader.MoveToElement();
		}

		if (reader.IsEmptyElement)
		{
			reader.Read();
		}
		else
		{
			reader.Read();
			while (reader.MoveToContent() != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.NamespaceURI == StringResources.GetString(1104274206))
				{
					// The only child element accepted in the family namespace is the
					// device-font-characters section; any other element in that namespace throws.
					if (reader.LocalName == StringResources.GetString(1104273691))
					{
						bool isEmpty = reader.IsEmptyElement;
						XmlExtensions.ValidateAttributes(reader);
						reader.Read();
						if (!isEmpty)
						{
							// The entries are collected and the collection is then made read-only.
							// A self-closing section leaves this null, and ItemStyle.Empty is used
							// instead.
							characters = new ItemStyle();
							while (reader.IsStartElement(StringResources.GetString(1104273707), StringResources.GetString(1104274206)))
							{
								characters.Add(ArabicHandler.ReadDeviceFontCharacter(reader));
							}

							characters.SetReadOnly(true);
							reader.ReadEndElement();
						}
					}
					else
					{
						throw XmlExtensions.CreateUnexpectedElementError(reader);
					}
				}
				else
				{
					reader.Skip();
				}
			}

			reader.ReadEndElement();
		}

		// The FaceProperties built here is the key ReadFamily uses to sort typefaces and reject
		// duplicates. The constructor takes the metrics in a different order from the attribute
		// reads above.
		return new DefaultItem(new FaceProperties(style, weight, stretch), capsHeight, xHeight, underlinePosition, underlineThickness, strikethroughPosition, strikethroughThickness, deviceFontName, characters ?? ItemStyle.Empty, null);
	}

	private static void WriteTypeface(System.Xml.XmlWriter writer, FontSource typeface)
	{
		writer.WriteStartElement(StringResources.GetString(1104273477), StringResources.GetString(1104274206));
		// Style, weight and stretch are written with ToString, which is the text form that the
		// TryParse calls in ReadTypeface read back.
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273866), (string) null, typeface.Face().GetStyle().ToString());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104346920), (string) null, typeface.Face().GetWeight().ToString());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273918), (string) null, typeface.Face().GetStretch().ToString());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104347002), (string) null, typeface.UnderlinePosition());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104346258), (string) null, typeface.UnderlineThickness());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104275490), (string) null, typeface.StrikethroughPosition());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104275526), (string) null, typeface.StrikethroughThickness());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104275469), (string) null, typeface.CapsHeight());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104275516), (string) null, typeface.XHeight());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273900), (string) null, typeface.DeviceFontName());
		// The characters section is written only when there is at least one entry.
		if (typeface.Classification().Count > 0)
		{
			writer.WriteStartElement(StringResources.GetString(1104273691), StringResources.GetString(1104274206));
			foreach (System.Collections.Generic.KeyValuePair<int, GlyphName> character in typeface.Classification())
			{
				ArabicHandler.WriteDeviceFontCharacter(writer, character);
			}

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	private static System.Collections.Generic.KeyValuePair<int, GlyphName> ReadDeviceFontCharacter(System.Xml.XmlReader reader)
	{
		string code = null;
		string name = null;
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				// The code attribute uses the same namespace and local name as the family-name
				// key; the glyph name attribute is in the default namespace.
				if (reader.NamespaceURI == StringResources.GetString(1104273792) && reader.LocalName == StringResources.GetString(1104273856))
				{
					code = XmlExtensions.ReadTrimmedValue(reader);
				}
				else if (XmlExtensions.IsDefaultNamespace(reader) && reader.LocalName == StringResources.GetString(1104273728))
				{
					name = XmlExtensions.ReadTrimmedValue(reader);
				}
				else if (!XmlExtensions.IsSpecialNamespace(reader))
				{
					throw XmlExtensions.CreateUnexpectedAttributeError(reader);
				}
			} while (reader.MoveToNextAttribute());

			reader.MoveToElement();
		}

		XmlExtensions.SkipElementContent(reader);
		if (code == null)
		{
			throw XmlExtensions.CreateUnknownNameError(reader, StringResources.GetString(1104273856));
		}

		if (name == null)
		{
			throw XmlExtensions.CreateUnknownNameError(reader, StringResources.GetString(1104273728));
		}

		int position = 0;
		// The code is read as hexadecimal starting at position 0. A parse that stops before the
		// end of the string is rejected in the same way as a failed one.
		if (!FontMap.TryParseHex(code, ref position, out int character) || position < code.Length)
		{
			throw XmlExtensions.CreateUnexpectedNodeError(reader, StringResources.GetString(1104273856));
		}

		return new System.Collections.Generic.KeyValuePair<int, GlyphName>(character, new GlyphName(name, true));
	}

	private static void WriteDeviceFontCharacter(System.Xml.XmlWriter writer, System.Collections.Generic.KeyValuePair<int, GlyphName> character)
	{
		writer.WriteStartElement(StringResources.GetString(1104273707), StringResources.GetString(1104274206));
		// The code is formatted with a resource format string and invariant number info, so the
		// output does not depend on the current culture.
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273856), StringResources.GetString(1104273792), character.Key.ToString(StringResources.GetString(1104273782), System.Globalization.NumberFormatInfo.InvariantInfo));
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104273728), (string) null, character.Value.GetName());
		writer.WriteEndElement();
	}

	private static FontMap ReadFamilyMap(System.Xml.XmlReader reader)
	{
		// The four known attributes are applied through setters, and the element's content is
		// skipped. Checking the whole map is left to ItemCollection.ValidateItem in ReadFamily.
		FontMap map = new FontMap();
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (XmlExtensions.IsDefaultNamespace(reader))
				{
					string attributeName = reader.LocalName;
					if (attributeName == StringResources.GetString(1104269487))
					{
						map.SetRangesFromText(XmlExtensions.ReadTrimmedValue(reader));
					}
					else if (attributeName == StringResources.GetString(1104269533))
					{
						map.SetSourceLocation(XmlExtensions.ReadTrimmedValue(reader));
					}
					else if (attributeName == StringResources.GetString(1104274089))
					{
						map.SetSizeAdjust(XmlExtensions.ReadDouble(reader));
					}
					else if (attributeName == StringResources.GetString(1104269502))
					{
						map.SetFontVariant(XmlExtensions.ReadColorSpec(reader));
					}
					else
					{
						throw XmlExtensions.CreateUnexpectedAttributeError(reader);
					}
				}
				else if (!XmlExtensions.IsSpecialNamespace(reader))
				{
					throw XmlExtensions.CreateUnexpectedAttributeError(reader);
				}
			} while (reader.MoveToNextAttribute());

			reader.MoveToElement();
		}

		XmlExtensions.SkipElementContent(reader);
		return map;
	}

	private static void WriteFamilyMap(System.Xml.XmlWriter writer, FontMap map)
	{
		// Writes the same four attributes that ReadFamilyMap reads, taken from the map's getters.
		writer.WriteStartElement(StringResources.GetString(1104269442), StringResources.GetString(1104274206));
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104269487), (string) null, map.FormatRanges());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104269533), (string) null, map.GetSourceLocation());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104274089), (string) null, map.GetSizeAdjust());
		XmlExtensions.WriteOptionalAttribute(writer, StringResources.GetString(1104269502), (string) null, map.GetFontVariant());
		writer.WriteEndElement();
	}
}
