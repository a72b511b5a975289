/*
 * Loads a DOCX package into a DocumentModel: theme colours, mappings, built-in and custom
 * properties, related parts, notes, comments with their replies, group maps, settings, custom XML
 * parts and the VBA project, and it keeps parts it does not understand. Most Load methods ask
 * awdx.ajfv to open a named part and pass its stream to a Read method, which parses the XML
 * through XmlNode.agii with a node callback. Nested reader objects carry the state those callbacks
 * need, such as this reader, target dictionaries and the PackageRelations preservation object.
 * Parts already handled are marked true in awdx.ajfz(), and CollectUnsupportedParts checks these
 * marks so that such parts are not saved again as CustomPart objects, which are cached per part in
 * awdz.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using GemBox.Document;

/// <summary>
/// Represents DOCX file implementation details.
/// </summary>
internal sealed partial class DocxPackageReader : DocxReaderBase
{
	/// <summary>
	/// Only PreserveUnsupportedFeatures from the options goes to the base class; the whole options
	/// object is kept in awec.
	/// </summary>
	public DocxPackageReader(OpcPackage package, DocumentModel document, DocxLoadOptions options, string source) : base(package, options.PreserveUnsupportedFeatures)
	{
		this.awea = document;
		this.awec = options;
		this.aweb = source;
	}

	/// <summary>
	/// Callers test the result for null and skip recording unknown content when there is no
	/// preservation object.
	/// </summary>
	private PackageRelations GetPackageRelations()
	{
		return (PackageRelations)awdx.ajfy().bygb();
	}

	private DocumentModel GetDocument()
	{
		return this.awea;
	}

	private PackagePart GetMainPart()
	{
		return this.awdx.ajgl();
	}

	private string GetSource()
	{
		return this.aweb;
	}

	private DocxLoadOptions GetLoadOptions()
	{
		return this.awec;
	}

	/// <summary>
	/// Looks at every relationship of every part and compares its bqds() value with a fixed prefix,
	/// ignoring case and using the invariant culture. It returns true at the first match, and false
	/// for a package with no parts or relationships.
	/// </summary>
	private bool HasMatchingRelationship()
	{
		foreach (PackagePart part in bfvh().bqbv())
		{
			foreach (PackageRelationship relationship in part.ahqs())
			{
				if (relationship.bqds().StartsWith(StringTable.bhao(-1629943420), true, CultureInfo.InvariantCulture))
					return true;
			}
		}

		return false;
	}

	private void LoadTheme()
	{
		// The target is looked up from the main part using two candidate strings. A null or empty
		// result means the document has no theme, and nothing is read.
		string target = this.GetMainPart().ahqt(new string[]
		{
			StringTable.bhao(-1629542455),
			PartNames.bvuh.bpdy()
		});

		if (String.IsNullOrEmpty(target))
			return;

		this.awdx.ajfv(target, new Action<Stream>(this.ReadTheme), false);
	}

	private void LoadMappings()
	{
		// The fallback part name applies only when the lookup returns null; an empty string is
		// passed on to ajfv unchanged.
		string target = this.GetMainPart().ahqt(new string[]
		{
			StringTable.bhao(-1629541124),
			RelationshipTypes.bfps.bpdy()
		}) ?? StringTable.bhao(-1629943387);

		this.awdx.ajfv(target, new Action<Stream>(this.ReadMappings), false);
	}

	/// <summary>
	/// Returns null rather than an empty dictionary, so document.byfv is null when the part has no
	/// entries.
	/// </summary>
	private static Dictionary<string, IEnumerable<string>> ParseMappings(Stream stream)
	{
		RelationshipMapReader reader = new RelationshipMapReader();
		reader.awgm = new Dictionary<string, IEnumerable<string>>();

		XmlNode.agii(stream, new Action<XmlNode>(reader.awgn));

		return reader.awgm.Count > 0 ? reader.awgm : null;
	}

	private static ThemeColors ParseThemeColors(Stream stream)
	{
		ColorSchemeReader reader = new ColorSchemeReader();
		reader.awfz = new Dictionary<string, Color>();
		reader.awga = new List<Color>();
		// awgb starts as null and stays null unless the callback assigns it; it is still passed to
		// brye as the last of the three inputs.
		reader.awgb = null;

		XmlNode.agii(stream, new Action<XmlNode>(reader.awgc));

		var colors = new ThemeColors();
		colors.brye(reader.awga);
		colors.brye(reader.awfz);
		colors.brye(reader.awgb);

		return colors;
	}

	/// <summary>
	/// Each of the three out strings stays null unless its element appears, and a repeated element
	/// overwrites the earlier value. In the keyed dictionary, which ignores case, the first value
	/// for a key wins. For example, later "Foo" and "FOO" entries after "foo" are dropped.
	/// </summary>
	private static void ReadNodeValues(XmlNode node, out string first, out string second, out string third, out Dictionary<string, string> values)
	{
		string key = null;
		third = second = first = null;

		values = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode item = children.Current;
				key = item.agii();

				if (key == StringTable.bhao(-1629943329))
					first = item[StringTable.bhao(-1629943308)];
				else if (key == StringTable.bhao(-1629943349))
					second = item[StringTable.bhao(-1629943308)];
				else if (key == StringTable.bhao(-1629539544))
					third = item[StringTable.bhao(-1629943308)];
				else if (key == StringTable.bhao(-1629537916))
				{
					string val = item[StringTable.bhao(-1629595353)];

					if (!values.ContainsKey(val))
						values.Add(val, item[StringTable.bhao(-1629943308)]);
				}
			}
		}
	}

	private void LoadCoreProperties()
	{
		this.LoadPart(StringTable.bhao(-1629943325), new Action<Stream>(this.ReadCorePropertiesStream));
	}

	/// <summary>
	/// Children whose names map to a built-in property through EnumNames.aagw set that property
	/// from their text. Empty text is skipped so that it does not overwrite an earlier value.
	/// Children with unknown names keep their raw markup through relations.arri, but only when a
	/// preservation object exists.
	/// </summary>
	private void ReadCorePropertyNodes(XmlNode node, BuiltInDocumentPropertiesDictionary properties)
	{
		PackageRelations relations = this.GetPackageRelations();

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode child = children.Current;
				BuiltInDocumentProperty? property = EnumNames.aagw(child.agii());

				if (property.HasValue)
				{
					string s = child.agio();

					if (!String.IsNullOrEmpty(s))
						properties[property.Value] = s;
				}
				else if (relations != null)
				{
					relations.arri(child.agim());
				}
			}
		}
	}

	private void LoadExtendedProperties()
	{
		this.LoadPart(StringTable.bhao(-1629943524), new Action<Stream>(this.ReadExtendedPropertiesStream));
	}

	/// <summary>
	/// Works like ReadCorePropertyNodes, but uses the aagx name map and records unknown elements
	/// through arrj.
	/// </summary>
	private void ReadExtendedPropertyNodes(XmlNode node, BuiltInDocumentPropertiesDictionary properties)
	{
		PackageRelations relations = this.GetPackageRelations();

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode child = children.Current;
				BuiltInDocumentProperty? property = EnumNames.aagx(child.agii());

				if (property.HasValue)
				{
					string s = child.agio();

					if (!String.IsNullOrEmpty(s))
						properties[property.Value] = s;
				}
				else if (relations != null)
				{
					relations.arrj(child.agim());
				}
			}
		}
	}

	private void LoadCustomProperties()
	{
		this.LoadPart(StringTable.bhao(-1629943500), new Action<Stream>(this.ReadCustomPropertiesStream));
	}

	/// <summary>
	/// Each property element supplies a name and an optional linked-source attribute. Each of its
	/// children is converted from element name and text by EnumNames.aafz, and a null result is not
	/// added. One element can therefore add several values under the same name.
	/// </summary>
	private static void ReadCustomPropertyNodes(XmlNode node, CustomDocumentPropertiesDictionary properties)
	{
		using (XmlNodeEnumerator relationships = node.agil().bozd())
		{
			while (relationships.MoveNext())
			{
				XmlNode relationship = relationships.Current;
				string name = relationship[StringTable.bhao(-1629678758)];
				string property = relationship[StringTable.bhao(-1629943505)];

				if (!String.IsNullOrEmpty(property))
					properties.LinkedSources[name] = property;

				using (XmlNodeEnumerator children = relationship.agil().bozd())
				{
					while (children.MoveNext())
					{
						XmlNode child = children.Current;
						object value = EnumNames.aafz(child.agii(), child.agio());

						if (null != value)
							properties.Add(name, value);
					}
				}
			}
		}
	}

	/// <summary>
	/// The reader gets this reader, the relationships already listed for the part, the preservation
	/// object and the document before the part is parsed. After the parse, each relationship in
	/// awfs is registered with the preservation object, if there is one.
	/// </summary>
	private void LoadRelatedParts()
	{
		RelationshipsReader reader = new RelationshipsReader();
		reader.awft = this;
		reader.awfs = this.GetRelationships();
		reader.awfu = this.GetPackageRelations();
		reader.awfr = this.GetDocument();

		this.LoadPart(StringTable.bhao(-1629943488), new Action<Stream>(reader.awfw));

		if (reader.awfu != null)
		{
			foreach (PackageRelationship relationship in reader.awfs)
				reader.awfu.arrg(relationship);
		}
	}

	private void ReadEmbeddedParts(XmlNode node)
	{
		// One ObjectsReader is shared by all children. Each child gets its own
		// EmbeddedPackageReader, and its markup is parsed again as a separate XML string.
		ObjectsReader objects = new ObjectsReader();
		objects.awff = this;
		objects.awfg = this.GetPackageRelations();

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				EmbeddedPackageReader reader = new EmbeddedPackageReader();
				reader.awgi = objects;
				reader.awgh = children.Current.agim();

				XmlNode.agii(reader.awgh, new Action<XmlNode>(reader.awgj));
			}
		}
	}

	private void ReadVariables(XmlNode node)
	{
		VariablesDictionary variables = this.GetDocument().Variables;

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode child = children.Current;
				// Indexer assignment is used, so a repeated variable name keeps the last value.
				variables[child[StringTable.bhao(-1629678758)]] = child[StringTable.bhao(-1629539353)];
			}
		}
	}

	private List<PackageRelationship> GetRelationships()
	{
		var relationships = new List<PackageRelationship>();
		// Uses the same part name that LoadRelatedParts later opens, so the list matches that
		// part.
		this.awdx.ajfw(StringTable.bhao(-1629943488), relationships);
		return relationships;
	}

	private static void ReadWriteProtection(XmlNode node, WriteProtection protection)
	{
		protection.ReadOnlyRecommended = node.agii(StringTable.bhao(-1629943431), false);
		// When this first value is missing or empty, the method returns early and none of the
		// other attributes are collected.
		protection.cbbt(node[StringTable.bhao(-1629526780)]);

		if (String.IsNullOrEmpty(protection.cbbt()))
			return;

		var attributes = new Dictionary<string, string>();

		// This lists eleven attribute names; ReadProtectionAttributes checks the same eleven plus
		// the one read just above.
		foreach (string name in new string[]
		{
			StringTable.bhao(-1629604877),
			StringTable.bhao(-1629604898),
			StringTable.bhao(-1629526550),
			StringTable.bhao(-1629526698),
			StringTable.bhao(-1629526769),
			StringTable.bhao(-1629604894),
			StringTable.bhao(-1629526706),
			StringTable.bhao(-1629605065),
			StringTable.bhao(-1629605098),
			StringTable.bhao(-1629526369),
			StringTable.bhao(-1629526380)
		})
		{
			string value = node[name];

			if (!String.IsNullOrEmpty(value))
				attributes.Add(name, value);
		}

		protection.cbbt(attributes);
	}

	private static DocumentProtection ReadDocumentProtection(XmlNode node)
	{
		var protection = new DocumentProtection()
		{
			LimitFormatting = node.agii(StringTable.bhao(-1629526564), false),
			EnforceEditingRestriction = node.agii(StringTable.bhao(-1629526579), true),
			EditingRestriction = EnumNames.aahc(node[StringTable.bhao(-1629526529)])
		};

		protection.byhw(ReadProtectionAttributes(node));

		return protection;
	}

	private static DocumentProtection.ldo ReadProtectionAttributes(XmlNode node)
	{
		string[] names = new string[]
		{
			StringTable.bhao(-1629604877),
			StringTable.bhao(-1629604898),
			StringTable.bhao(-1629526550),
			StringTable.bhao(-1629526698),
			StringTable.bhao(-1629526769),
			StringTable.bhao(-1629604894),
			StringTable.bhao(-1629526706),
			StringTable.bhao(-1629605065),
			StringTable.bhao(-1629605098),
			StringTable.bhao(-1629526369),
			StringTable.bhao(-1629526380),
			StringTable.bhao(-1629526780)
		};

		DocumentProtection.ldo attributes = null;
		// The enumerator is driven by hand, so the finally block disposes it even when reading an
		// attribute throws.
		XmlTokenReader.jpz enumerator = node.agik().bqak();

		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> attribute = enumerator.Current;
				// Keys that start with the fixed prefix lose their first two characters before
				// matching, so a prefixed key and a plain key with the same remainder are treated
				// as one name, and the later one overwrites the earlier.
				string name = attribute.Key.StartsWith(StringTable.bhao(-1629945170), StringComparison.Ordinal) ? attribute.Key.Substring(2) : attribute.Key;

				if (name != null && Array.IndexOf(names, name) >= 0)
				{
					// The dictionary is created only on the first match, so the method returns
					// null when no listed attribute is present.
					if (attributes == null)
						attributes = new DocumentProtection.ldo();

					attributes[name] = attribute.Value;
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}

		return attributes;
	}

	internal static void ValidateDocumentModel(DocumentModel document)
	{
		if (ComponentInfo.bxyj.Value && document.byev - document.byew + 20 != (5 * 34) && document.byew <= (document.byev * 3 * 22))
			throw new Exception(StringTable.bhao(-1629943445));
	}

	private void LoadTemplate()
	{
		TemplateReader reader = new TemplateReader();
		reader.awfk = this;

		string target = bfvh().ahqt(new string[]
		{
			StringTable.bhao(-1629543232),
			RelationshipTypes.bfpq.bpdy()
		});

		// Only the file name of the target is kept in awfl; the full target is what gets opened.
		reader.awfl = Path.GetFileName(target);

		this.LoadPart(target, new Action<Stream>(reader.awfn));
	}

	/// <summary>
	/// Returns null for a null value or for any exception, so a bad colour string never stops the
	/// brush from being read. ColorParser.aeyq is tried first, and EnumNames.aafz only when it
	/// fails.
	/// </summary>
	private static Color? ParseColor(string value)
	{
		try
		{
			if (value == null)
				return null;

			Color color;
			if (!ColorParser.aeyq(value, out color))
				color = EnumNames.aafz(value, true);

			return color;
		}
		catch
		{
			return null;
		}
	}

	private GemBox.Document.Drawing.Brush ReadBrush(XmlNode node, ColorResolver resolver)
	{
		// The attribute colour is the final fallback, used for a solid brush when no pattern fill
		// is found.
		Color fallbackColor = EnumNames.aafz(node[StringTable.bhao(-1629539333)], true);
		PackageRelations relations = this.GetPackageRelations();
		GemBox.Document.Drawing.Brush brush = null;

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode child = children.Current;

				if (child.agii() == StringTable.bhao(-1629592842))
				{
					string content = child.agim();

					// The child's markup is parsed again as its own XML fragment so that its fill
					// element can be read.
					using (XmlTokenReader reader = new XmlTokenReader(content, false))
					{
						reader.bqae();

						XmlNode fill = new XmlNode(reader);
						Color? defaultColor = ParseColor(fill[StringTable.bhao(-1629524529)]);

						using (XmlNodeEnumerator fillChildren = fill.agil().bozd())
						{
							while (fillChildren.MoveNext())
							{
								XmlNode pattern = fillChildren.Current;

								// A pattern brush is built only for a child with the matching name
								// and attribute value. If several match, the last one wins.
								if (pattern.agii() == StringTable.bhao(-1629532083) && pattern[StringTable.bhao(-1629722279)] == StringTable.bhao(-1629523994))
								{
									// Foreground falls back from its own attribute to the fill's
									// default colour and then to White; background falls back
									// straight to White.
									Color foreground = ParseColor(pattern[StringTable.bhao(-1629539333)]) ?? defaultColor ?? Color.White;
									Color background = ParseColor(pattern[StringTable.bhao(-1629524481)]) ?? Color.White;

									brush = new GemBox.Document.Drawing.PatternFillBrush(resolver.__n68e63c2c9616efd2f507ab68(pattern[StringTable.bhao(-1629536564)]), foreground, background);
								}
							}
						}

						// When no pattern brush could be built, the fill markup is kept, with the
						// arru() text placed in front of it, through the preservation object.
						if (brush == null && relations != null)
							relations.arrg(String.Concat(relations.arru(), content));
					}
				}
				else if (relations != null)
				{
					relations.arrg(String.Concat(relations.arru(), child.agim()));
				}
			}
		}

		if (brush == null)
			brush = new GemBox.Document.Drawing.SolidColorBrush() { Color = fallbackColor };

		return brush;
	}

	private void RemoveIncompleteBookmarks()
	{
		DocumentModel document = this.GetDocument();
		var bookmarks = new List<Bookmark>();

		// Bookmarks missing a start or an end are collected first and removed in a second loop,
		// because removing them while enumerating would break the enumeration.
		foreach (Bookmark item in document.Bookmarks)
		{
			if (item.Start == null || item.End == null)
				bookmarks.Add(item);
		}

		foreach (Bookmark item in bookmarks)
			document.Bookmarks.Remove(item);
	}

	private bool LoadPart(string partName, Action<Stream> read)
	{
		// Uses the two-argument overload of ajfv and returns its result.
		return this.awdx.ajfv(partName, read);
	}

	private Dictionary<int, Note> LoadNotes(NoteType noteType)
	{
		NoteReader reader = new NoteReader();
		reader.awgq = this;
		reader.awgr = noteType;
		reader.awgp = null;

		string partName;

		// Each note type sets the part name, the awgo string and the awgs value from that type's
		// settings. Any other NoteType throws ArgumentException.
		switch (reader.awgr)
		{
			case NoteType.Footnote:
				partName = StringTable.bhao(-1629943146);
				reader.awgo = StringTable.bhao(-1629537310);
				reader.awgs = this.GetDocument().Settings.Footnote.ccmj;
				break;

			case NoteType.Endnote:
				partName = StringTable.bhao(-1629943120);
				reader.awgo = StringTable.bhao(-1629537544);
				reader.awgs = this.GetDocument().Settings.Endnote.ccmj;
				break;

			default:
				throw new ArgumentException(StringTable.bhao(-1629943127), StringTable.bhao(-1629943102));
		}

		this.LoadPart(partName, new Action<Stream>(reader.LoadNoteStream));

		// Returns null instead of an empty dictionary when the part is missing or contains no
		// notes.
		return reader.awgp != null && reader.awgp.Count > 0 ? reader.awgp : null;
	}

	private void LoadGroupMap()
	{
		this.awdx.ajfv(StringTable.bhao(-1629943091), new Action<Stream>(this.ReadGroupMapStream), false);
	}

	private static void ReadGroup(XmlNode node, DocumentGroupMap map)
	{
		NoteGroup group = new NoteGroup();

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode child = children.Current;
				string name = child.agii();

				// The element's markup is stored on the group and then parsed again from that
				// stored value, so the group keeps the raw text and the values read from it.
				if (name == StringTable.bhao(-1629535177))
				{
					group.bwvp(child.agim());
					ReadGroupProperties(group.bwvp(), group);
				}
				else if (name == StringTable.bhao(-1629534818))
				{
					group.bwvq(child.agim());
					ReadGroupStyles(group.bwvq(), group);
				}
			}
		}

		// The group is added even when it has neither child element.
		map.aoxh().Add(group);
	}

	private static void ReadGroupProperties(string content, NoteGroup group)
	{
		CustomPropertyReader reader = new CustomPropertyReader();
		reader.awgd = group;

		XmlNode.agii(content, new Action<XmlNode>(reader.ReadPropertyNodes));
	}

	private static void ReadGroupStyles(string content, NoteGroup group)
	{
		StyleReader reader = new StyleReader();
		reader.awfx = group;

		XmlNode.agii(content, new Action<XmlNode>(reader.ReadStyleNodes));
	}

	private void ReadComments()
	{
		var comments = new Dictionary<int, Comment>();

		// The order matters: replies look up comments in the dictionary that LoadComments fills,
		// so reading replies first would leave Resolved and ReplyTo unset.
		this.LoadComments(comments);
		this.LoadCommentReplies(comments);
	}

	private void LoadComments(IDictionary<int, Comment> comments)
	{
		CommentsReader reader = new CommentsReader();
		reader.awfb = this;
		reader.awfc = comments;

		this.awdx.ajfv(StringTable.bhao(-1629943057), new Action<Stream>(reader.LoadCommentsStream), true);
	}

	private void LoadCommentReplies(Dictionary<int, Comment> comments)
	{
		CommentReplyReader reader = new CommentReplyReader();
		reader.awfh = comments;

		this.awdx.ajfv(StringTable.bhao(-1629943288), new Action<Stream>(reader.LoadReplyStream), true);
	}

	private void LoadVbaProject()
	{
		string path = RelationshipTypes.bfpu.bpee();

		// Returns at once when the package has no part at the VBA path.
		if (!bfvh().bqbv().Contains(path))
			return;

		this.bfvh(path, new Action<Stream>(this.ReadVbaProject));
		this.awdx.ajfw(path, this.GetDocument().VbaProject.cbau());

		// Marking the path true in ajfz stops CollectUnsupportedParts from keeping this part again
		// as a custom part.
		this.awdx.ajfz().Add(path, true);
	}

	private void LoadSettings()
	{
		this.awdx.ajfv(StringTable.bhao(-1629943255), new Action<Stream>(this.ReadSettingsStream), true);
	}

	private void InsertCommentRanges()
	{
		DocumentModel document = this.GetDocument();

		foreach (Comment item in document.Comments)
		{
			// cclo holds a placeholder inline in the comment's position; comments without one are
			// left alone.
			if (item.cclo != null)
			{
				InlineCollection ic = item.cclo.ParentCollection;

				if (item.Start == null && item.End == null)
				{
					// A start and an end are inserted next to each other, so the range is empty.
					// For example, with the placeholder at index 3, the start goes to 3, the end
					// to 4, and the placeholder moves to 5 before it is removed by reference.
					int i = ic.IndexOf(item.cclo);
					ic.Insert(i, new CommentStart(document, item));
					ic.Insert(i + 1, new CommentEnd(document, item));
				}

				ic.Remove(item.cclo);
			}
		}
	}

	private void PreserveUnsupportedParts()
	{
		PackageRelations relations = this.GetPackageRelations();

		if (relations == null)
			return;

		// The ContainsKey check keeps Add from throwing for a key that is already there.
		if (!this.awdx.ajfz().ContainsKey(StringTable.bhao(-1629943231)))
			this.awdx.ajfz().Add(StringTable.bhao(-1629943231), true);

		this.CollectUnsupportedParts(relations);

		relations.bbsz();
	}

	private void CollectUnsupportedParts(PackageRelations relations)
	{
		foreach (PackagePart part in bfvh().bqbv())
		{
			string contentType = part.nqe();

			// Skips parts with three fixed content types, names containing a fixed substring, the
			// settings part (the same name LoadSettings opens), content types matched by
			// IsKnownPart, and parts that relations.arrg accepts.
			if (contentType == StringTable.bhao(-1629540849) || contentType == StringTable.bhao(-1629541312) ||
				contentType == StringTable.bhao(-1629544282) || part.__nce2821c3e096fb3926e73c27().Contains(StringTable.bhao(-1629943180)) ||
				part.__nce2821c3e096fb3926e73c27() == StringTable.bhao(-1629943255) || IsKnownPart(part) || relations.arrg(part))
			{
				continue;
			}

			bool loaded;
			// A part is wrapped as a CustomPart unless ajfz marks its name as loaded with a true
			// value; a false mark is treated the same as no mark.
			if (!this.awdx.ajfz().TryGetValue(part.__nce2821c3e096fb3926e73c27(), out loaded) || !loaded)
				relations.arrg(this.GetCustomPart(part), false);
		}

		if (awdz != null)
		{
			foreach (KeyValuePair<PackagePart, CustomPart> item in awdz)
			{
				PendingPartReader reader = new PendingPartReader();
				reader.awgk = item;

				// Only cached parts whose ndk() is still null have their stream opened and passed
				// to them.
				if (reader.awgk.Value.ndk() == null)
					this.awdx.ajfv(reader.awgk.Key.__nce2821c3e096fb3926e73c27(), new Action<Stream>(reader.AddPendingPart), false);
			}
		}
	}

	private static bool IsKnownPart(PackagePart part)
	{
		// Detect standard parts that are handled elsewhere.
		return
			part.nqe() == ContentTypes.azkt.aywb() ||
			part.nqe() == ContentTypes.azku.aywb() ||
			part.nqe() == ContentTypes.azkv.aywb();
	}

	private CustomPart GetCustomPart(PackagePart part)
	{
		// The cache is created on first use and then returns one CustomPart for each PackagePart.
		if (awdz == null)
			awdz = new Dictionary<PackagePart, CustomPart>();

		CustomPart result;

		if (!awdz.TryGetValue(part, out result))
		{
			// The new part is cached before its relationships are followed, so a cycle between
			// parts finds the cached instance instead of recursing without end.
			awdz.Add(part, result = new CustomPart(part.__nce2821c3e096fb3926e73c27(), part.nqe(), part.nqf()));

			if (part.ahqq())
			{
				foreach (PackageRelationship item in part.ahqs())
				{
					object target;

					// A relationship for which bqdu() is true keeps its bqdt() text as the target.
					// Otherwise it points to the CustomPart built for bqdy(), and it is skipped
					// when bqdy() is null.
					if (item.bqdu())
						target = item.bqdt();
					else if (item.bqdy() != null)
						target = this.GetCustomPart(item.bqdy());
					else
						continue;

					result.ndh(new PartProperty(item.bqdr(), item.bqds(), target));
				}
			}
		}

		return result;
	}

	private static NoteLocation AdjustNoteLocation(NoteLocation location, bool belowText)
	{
		// Only EndOfSection and EndOfDocument change, and only when belowText is true. For
		// example, (EndOfDocument, true) gives BelowText, while (EndOfSection, false) stays
		// EndOfSection.
		if (belowText && (location == NoteLocation.EndOfSection || location == NoteLocation.EndOfDocument))
			return NoteLocation.BelowText;

		return location;
	}

	private void LoadCustomXmlParts()
	{
		foreach (PackageRelationship relationship in bfvh().ahqv(new string[]
		{
			StringTable.bhao(-1629543232),
			RelationshipTypes.bfpq.bpdy()
		}).ahqs())
		{
			// Only relationships whose bqds() equals one fixed value are followed. The part name
			// is resolved from the target, the bqdu() flag and a fixed base string.
			if (relationship.bqds() == StringTable.bhao(-1629543727))
			{
				ChartPartReader reader = new ChartPartReader();
				reader.awfp = this;
				reader.awfo = PartPathResolver.ajfv(relationship.bqdt(), relationship.bqdu(), StringTable.bhao(-1629880991));

				this.awdx.ajfv(reader.awfo, new Action<Stream>(reader.LoadChartStream));
			}
		}
	}

	private void ReadCustomXmlPart(string partName, Stream stream)
	{
		CustomXmlLoader loader = new CustomXmlLoader();
		loader.awgv = new CustomXmlPart();
		// The whole stream is copied into a byte array before any related part is opened.
		loader.awgv.Data = DeflateHelper.ouk(stream).ToArray();

		var relationships = new List<PackageRelationship>();
		this.awdx.ajfw(partName, relationships);

		string fileName = Path.GetFileName(partName);

		if (relationships.Count > 0)
		{
			foreach (PackageRelationship relationship in relationships)
			{
				if (relationship.bqds() == StringTable.bhao(-1629543828))
				{
					// A target for which DictionaryHelper.aygh returns true is used as it is;
					// otherwise the file name in partName is replaced by the target. For example,
					// "/x/a.xml" with target "b.xml" gives "/x/b.xml".
					string target = DictionaryHelper.aygh(relationship.bqdt(), '/') ? relationship.bqdt() : partName.Replace(fileName, relationship.bqdt());

					// The break means only the first relationship of the matching type is
					// followed.
					this.awdx.ajfv(target, loader.awgw ?? (loader.awgw = new Action<Stream>(loader.LoadPartStream)));
					break;
				}
			}
		}
		else
		{
			string propertiesName = GetItemPropertiesName(fileName);

			if (propertiesName != null)
				this.awdx.ajfv(partName.Replace(fileName, propertiesName), new Action<Stream>(loader.LoadFallbackStream));
		}

		// The part is registered under partName and added to the document even when no properties
		// part was found.
		this.awdx.ajgk()[partName] = loader.awgv;
		this.GetDocument().CustomXmlParts.Add(loader.awgv);
	}

	private static string GetItemPropertiesName(string fileName)
	{
		// Names that do not match the pattern have no derived properties name, and null is
		// returned.
		if (!Regex.IsMatch(fileName, StringTable.bhao(-1629943194)))
			return null;

		// The fixed text is inserted after the first four characters, so "abcd7.xml" becomes
		// "abcd", the inserted text, and then "7.xml".
		return String.Concat(fileName.Substring(0, 4), StringTable.bhao(-1629942885), fileName.Substring(4));
	}

	private static Action<XmlNode> CreateCustomXmlPartReader(CustomXmlPart part)
	{
		// Each call creates a new reader bound to the given part, so separate parses never share
		// state.
		return new Action<XmlNode>(new CustomXmlPartReader() { awgf = part }.ReadCustomXmlPartNodes);
	}

	private void ReadTheme(Stream stream)
	{
		this.awdx.cbri = ParseThemeColors(stream);
	}

	private void ReadMappings(Stream stream)
	{
		// The result can be null when the mappings part has no entries.
		this.GetDocument().byfv = ParseMappings(stream);
	}

	private void ReadCorePropertiesStream(Stream stream)
	{
		XmlNode.agii(stream, new Action<XmlNode>(this.ReadCoreProperties));
	}

	private void ReadCoreProperties(XmlNode node)
	{
		// A root with an unexpected name throws InvalidOperationException, and the message
		// includes the expected and actual names.
		if (node.agii() != StringTable.bhao(-1629721054))
			throw new InvalidOperationException(StringFormatter.xka(StringTable.bhao(-1629721054), node.agii()));

		this.ReadCorePropertyNodes(node, this.GetDocument().DocumentProperties.BuiltIn);
	}

	private void ReadExtendedPropertiesStream(Stream stream)
	{
		XmlNode.agii(stream, new Action<XmlNode>(this.ReadExtendedProperties));
	}

	private void ReadExtendedProperties(XmlNode node)
	{
		if (node.agii() != StringTable.bhao(-1629721285))
			throw new InvalidOperationException(StringFormatter.xka(StringTable.bhao(-1629721285), node.agii()));

		this.ReadExtendedPropertyNodes(node, this.GetDocument().DocumentProperties.BuiltIn);
	}

	private void ReadCustomPropertiesStream(Stream stream)
	{
		XmlNode.agii(stream, new Action<XmlNode>(this.ReadCustomProperties));
	}

	private void ReadCustomProperties(XmlNode node)
	{
		// This checks the same expected root name as ReadExtendedProperties.
		if (node.agii() != StringTable.bhao(-1629721285))
			throw new InvalidOperationException(StringFormatter.xka(StringTable.bhao(-1629721285), node.agii()));

		ReadCustomPropertyNodes(node, this.GetDocument().DocumentProperties.Custom);
	}

	private void ReadGroupMapStream(Stream stream)
	{
		XmlNode.agii(stream, new Action<XmlNode>(this.ReadGroupMap));
	}

	private void ReadGroupMap(XmlNode node)
	{
		DocumentGroupMap map = new DocumentGroupMap();
		map.aoxg(new gau());

		using (XmlNodeEnumerator children = node.agil().bozd())
		{
			while (children.MoveNext())
			{
				XmlNode child = children.Current;

				// Children with this name contain groups, and each group is read by ReadGroup. All
				// other children are stored as raw markup keyed by element name, so a repeated
				// name keeps the last markup.
				if (child.agii() == StringTable.bhao(-1629535206))
				{
					using (XmlNodeEnumerator groups = child.agil().bozd())
					{
						while (groups.MoveNext())
							ReadGroup(groups.Current, map);
					}

					continue;
				}

				map.aoxg()[child.agii()] = child.agim();
			}
		}

		// The map is stored through ajfy().bygb, the same slot that GetPackageRelations reads back
		// and casts.
		this.awdx.ajfy().bygb(map);
	}

	private void ReadVbaProject(Stream stream)
	{
		DocumentWriter.bwkc(this.GetDocument(), stream);
	}

	private void ReadSettingsStream(Stream stream)
	{
		// The root node goes to the awek callback.
		XmlNode.agii(stream, new Action<XmlNode>(this.awek));
	}
}
