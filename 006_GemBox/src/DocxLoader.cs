/*
 * Reads the parts of a word-processing package other than the main body flow into a DocumentModel:
 * theme colors and fonts, font substitutions, core, app and custom properties, settings and
 * protection, page background and document defaults, footnotes and endnotes, revision info,
 * comments, a VBA project and custom XML parts. Most of the work is done by small nested reader
 * objects. Their fields are filled first, and then one of their methods is handed as a callback to
 * XmlPartReader.Read or to the package's LoadPart/TryLoadPart. When GetPackageRelations returns
 * non-null, XML and parts that are not mapped onto the model are kept there as raw text or
 * ExternalPart objects. Some steps depend on order: the theme must be loaded before settings can
 * set its languages, comment content must fill the paragraph-id map before resolve data is
 * applied, and settings relationships are gathered before the settings part is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Document;
using GemBox.Document.Drawing;
using Color = GemBox.Document.Color;

internal sealed partial class DocxLoader : PackageLoaderBase
{
	/// <summary>
	/// Target of the load steps; the nested readers reach it through GetModel or through a
	/// reference copied into their own fields.
	/// </summary>
	private DocumentModel model;
	/// <summary>
	/// Holds the document part name passed to the constructor; the shown code reads it only through
	/// GetFileName.
	/// </summary>
	private string fileName;
	private DocxLoadOptions options;
	/// <summary>
	/// Cache from a package part to its preserved ExternalPart. GetExternalPart creates it lazily,
	/// and CollectUnsupportedParts later walks it to load part data that is still missing. It stays
	/// null when no unsupported part is found.
	/// </summary>
	private Dictionary<PackagePartItem, ExternalPart> externalParts;

	/// <summary>
	/// options is dereferenced in the base call, so a null options throws before any field is
	/// assigned; the base also receives its PreserveUnsupportedFeatures flag.
	/// </summary>
	public DocxLoader(PackageContext parent, DocumentModel model, DocxLoadOptions options, string documentPartName)
		: base(parent, options.PreserveUnsupportedFeatures)
	{
		this.model = model;
		this.options = options;
		this.fileName = documentPartName;
	}

	private PackageRelations GetPackageRelations()
	{
		// Returns the package's preserved relations store, or null; every caller in this class
		// checks for null and then skips keeping unmapped XML or parts.
		return (PackageRelations)package.GetPreservedInfo().GetPackageRelations();
	}

	private DocumentModel GetModel()
	{
		return model;
	}

	private PackagePartItem GetMainDocumentPart()
	{
		return package.GetMainDocumentPart();
	}

	private string GetFileName()
	{
		return fileName;
	}

	private DocxLoadOptions GetOptions()
	{
		return options;
	}

	// =====================================================================
	// Validation
	// =====================================================================

	private bool HasStrictConformance()
	{
		// Scans every relationship of every package part and returns at the first whose type
		// begins, ignoring case under the invariant culture, with a fixed resource prefix; a
		// package without parts or relationships yields false.
		foreach (PackagePartItem part in GetPackageRoot().GetParts())
		{
			foreach (RelationshipEntry relationship in part.GetRelationships())
			{
				if (relationship.GetRelationshipType().StartsWith(StringResources.GetString(1436305769),
					true, CultureInfo.InvariantCulture))
				{
					return true;
				}
			}
		}

		return false;
	}

	// =====================================================================
	// Loading - Theme and FontTable
	// =====================================================================

	private void LoadTheme()
	{
		// The theme part is found through either of two relationship types; when neither resolves,
		// no theme is read and package.Theme is left as it was.
		string partUri = GetMainDocumentPart().GetTargetPartName(new string[] { StringResources.GetString(1436187331),
			DrawingRelationshipTypes.Theme.GetRelationshipType() });

		if (string.IsNullOrEmpty(partUri))
			return;

		package.LoadPart(partUri, OnThemeLoaded, false);
	}

	private void LoadFontTable()
	{
		// Unlike the theme, a font table relationship that does not resolve falls back to a fixed
		// default part name, so LoadPart is attempted in both cases.
		string partUri = GetMainDocumentPart().GetTargetPartName(new string[] { StringResources.GetString(1436185040),
			RelationshipTypes.FontTable.GetRelationshipType() }) ?? StringResources.GetString(1436305672);
		package.LoadPart(partUri, OnFontTableLoaded, false);
	}

	/// <summary>
	/// Builds a map from font name to alternative font names. An empty result is turned into null,
	/// so the model's FontSubstitutions is null rather than an empty map when the table gives no
	/// substitutions.
	/// </summary>
	private static Dictionary<string, IEnumerable<string>> ReadFontTable(Stream stream)
	{
		var fontSubstitution = new Dictionary<string, IEnumerable<string>>();

		var substitutionReader = new FontSubstitutionReader();
		substitutionReader.substitutions = fontSubstitution;
		XmlPartReader.Read(stream, substitutionReader.ReadFontSubstitutionNode);

		return fontSubstitution.Count > 0 ? fontSubstitution : null;
	}

	/// <summary>
	/// The reader's fonts start as null and stay null unless the theme contains a font scheme, so
	/// SetFonts may receive null; colorList and colors are both filled while the color scheme is
	/// walked.
	/// </summary>
	private static DocumentTheme ReadTheme(Stream stream)
	{
		var colorsLoader = new ColorSchemeReader();
		colorsLoader.colors = new Dictionary<string, Color>();
		colorsLoader.colorList = new List<Color>();
		colorsLoader.fonts = null;

		XmlPartReader.Read(stream, colorsLoader.ReadColorSchemeNode);

		var theme = new DocumentTheme();
		theme.SetColorList(colorsLoader.colorList);
		theme.SetColors(colorsLoader.colors);
		theme.SetFonts(colorsLoader.fonts);

		return theme;
	}

	/// <summary>
	/// Used for both the major and the minor font group of a font scheme. All outputs are reset
	/// first, so a group without a given child leaves that font null. Script fonts are keyed
	/// case-insensitively under the invariant culture, and the first entry for a script wins: two
	/// children for the same script keep only the earlier typeface.
	/// </summary>
	private static void ReadThemeFonts(XmlPartReader reader, out string latinFont,
		out string eastAsianFont, out string bidiFont, out Dictionary<string, string> nonLatinFonts)
	{
		latinFont = eastAsianFont = bidiFont = null;
		nonLatinFonts = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		foreach (XmlPartReader grandChild in reader.GetChildren())
		{
			string name = grandChild.GetLocalName();
			if (name == StringResources.GetString(1436305710))
			{
				latinFont = grandChild[StringResources.GetString(1436305721)];
			}
			else if (name == StringResources.GetString(1436305698))
			{
				eastAsianFont = grandChild[StringResources.GetString(1436305721)];
			}
			else if (name == StringResources.GetString(1436184228))
			{
				bidiFont = grandChild[StringResources.GetString(1436305721)];
			}
			else if (name == StringResources.GetString(1436181768))
			{
				string script = grandChild[StringResources.GetString(1436223141)];
				if (!nonLatinFonts.ContainsKey(script))
					nonLatinFonts.Add(script, grandChild[StringResources.GetString(1436305721)]);
			}
		}
	}

	// =====================================================================
	// Loading - DocumentProperties
	// =====================================================================

	private void LoadCoreProperties()
	{
		// TryLoadPart skips a missing part. When the part exists, its root element must have the
		// expected name, or an InvalidOperationException naming both the expected and the actual
		// element is thrown.
		TryLoadPart(StringResources.GetString(1436305610), stream =>
		{
			XmlPartReader.Read(stream, reader =>
			{
				if (reader.GetLocalName() != StringResources.GetString(1436103594))
					throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436103594), reader.GetLocalName()));

				ReadCoreProperties(reader, GetModel().DocumentProperties.BuiltIn);
			});
		});
	}

	/// <summary>
	/// Each child whose local name maps to a core property is stored by value, so a repeated
	/// element overwrites the earlier one. Unmapped children are kept as raw outer XML only when
	/// relations exist; otherwise they are dropped.
	/// </summary>
	private void ReadCoreProperties(XmlPartReader reader, BuiltInDocumentPropertiesDictionary props)
	{
		PackageRelations relations = GetPackageRelations();

		foreach (XmlPartReader child in reader.GetChildren())
		{
			BuiltInDocumentProperty? property = EnumNames.GetCoreProperty(child.GetLocalName());
			if (property.HasValue)
			{
				props[property.Value] = child.GetValue();
			}
			else if (relations != null)
			{
				relations.AddCoreProperty(child.GetOuterXml());
			}
		}
	}

	private void LoadAppProperties()
	{
		// Same flow as the core properties: ReadAppPropertiesPart parses the stream and
		// ApplyAppProperties checks the root name before ReadAppProperties runs.
		TryLoadPart(StringResources.GetString(1436305617), ReadAppPropertiesPart);
	}

	/// <summary>
	/// Mirror of ReadCoreProperties, using the app property name map and AddAppProperty for
	/// unmapped children.
	/// </summary>
	private void ReadAppProperties(XmlPartReader reader, BuiltInDocumentPropertiesDictionary props)
	{
		PackageRelations relations = GetPackageRelations();

		foreach (XmlPartReader child in reader.GetChildren())
		{
			BuiltInDocumentProperty? property = EnumNames.GetAppProperty(child.GetLocalName());
			if (property.HasValue)
			{
				props[property.Value] = child.GetValue();
			}
			else if (relations != null)
			{
				relations.AddAppProperty(child.GetOuterXml());
			}
		}
	}

	private void LoadCustomProperties()
	{
		TryLoadPart(StringResources.GetString(1436305657), stream =>
		{
			XmlPartReader.Read(stream, ApplyCustomProperties);
		});
	}

	/// <summary>
	/// Each child is one property, and its name attribute keys everything. A non-empty link
	/// attribute is recorded in LinkedSources even when no value parses. Each value child is parsed
	/// by its element name and added only when the parser returns non-null, so unparsable values
	/// are skipped silently.
	/// </summary>
	private static void ReadCustomProperties(XmlPartReader reader, CustomDocumentPropertiesDictionary props)
	{
		foreach (XmlPartReader child in reader.GetChildren())
		{
			string propName = child[StringResources.GetString(1436044874)];
			string linkTarget = child[StringResources.GetString(1436305566)];
			if (!string.IsNullOrEmpty(linkTarget))
			{
				props.LinkedSources[propName] = linkTarget;
			}

			foreach (XmlPartReader grandChild in child.GetChildren())
			{
				object value = EnumNames.ParsePropertyValue(grandChild.GetLocalName(), grandChild.GetValue());
				if (value != null)
				{
					props.Add(propName, value);
				}
			}
		}
	}

	// =====================================================================
	// Loading - MainDocumentSettings
	// =====================================================================

	private void LoadSettings()
	{
		// The settings reader gets the settings part's relationships up front because the
		// attached-template entry consumes its relationship by id; whatever is left after reading
		// is kept as preserved relationships.
		var settingsReader = new DocumentSettingsReader();
		settingsReader.loader = this;
		settingsReader.remainingRelationships = GetSettingsRelationships();
		settingsReader.relations = GetPackageRelations();
		settingsReader.model = GetModel();

		// When the settings part is missing, the compatibility mode is set to 12 so the model
		// still has a defined value. When the part exists but has no matching compatibility item,
		// the model's own value is left untouched.
		if (!TryLoadPart(StringResources.GetString(1436305581), settingsReader.ReadDocumentSettingsPart))
		{
			settingsReader.model.Settings.CompatibilityMode = 12;
		}

		// Runs after the part is read, so only relationships not claimed by the attached-template
		// handler are preserved.
		if (settingsReader.relations != null)
		{
			foreach (RelationshipEntry relationship in settingsReader.remainingRelationships)
			{
				settingsReader.relations.AddRelationship(relationship);
			}
		}
	}

	/// <summary>
	/// One SettingsContext is shared by all items. Each child is re-parsed from its own outer XML,
	/// so the item reader sees the child as its root. That same text is what gets preserved when
	/// the item is not recognized.
	/// </summary>
	private void ReadCompatibility(XmlPartReader reader)
	{
		var context = new SettingsContext();
		context.loader = this;
		context.relations = GetPackageRelations();

		foreach (XmlPartReader child in reader.GetChildren())
		{
			var itemReader = new SettingsItemReader();
			itemReader.context = context;
			itemReader.outerXml = child.GetOuterXml();
			XmlPartReader.Read(itemReader.outerXml, itemReader.ApplySettingsItem);
		}
	}

	/// <summary>
	/// Name and value come from attributes of each child; the indexer assignment lets a repeated
	/// name overwrite the earlier value.
	/// </summary>
	private void ReadDocumentVariables(XmlPartReader reader)
	{
		VariablesDictionary variables = GetModel().Variables;

		foreach (XmlPartReader child in reader.GetChildren())
		{
			variables[child[StringResources.GetString(1436044874)]] = child[StringResources.GetString(1436184293)];
		}
	}

	/// <summary>
	/// Gathers the settings part's relationships into a fresh list, which LoadSettings hands to the
	/// reader; the reader may remove entries from it.
	/// </summary>
	private List<RelationshipEntry> GetSettingsRelationships()
	{
		var relationships = new List<RelationshipEntry>();
		package.CollectRelationships(StringResources.GetString(1436305581), relationships);
		return relationships;
	}

	// =====================================================================
	// Loading - Protection
	// =====================================================================

	private static void ReadWriteProtection(XmlPartReader reader, WriteProtection protection)
	{
		// A missing read-only attribute counts as false.
		protection.ReadOnlyRecommended = reader.GetBoolean(StringResources.GetString(1436305588), false);
		protection.SetPasswordHash(reader[StringResources.GetString(1436170376)]);
		// Without a password hash, the other hash attributes are not read and SetHashAttributes is
		// not called.
		if (string.IsNullOrEmpty(protection.GetPasswordHash()))
			return;

		// Only attributes present with a non-empty value are kept, keyed by the name used for the
		// lookup; the list holds eleven names.
		var hashAttributes = new Dictionary<string, string>();
		foreach (string attributeName in new string[]
		{
			StringResources.GetString(1436246419), StringResources.GetString(1436246408), StringResources.GetString(1436170466),
			StringResources.GetString(1436170422), StringResources.GetString(1436170397), StringResources.GetString(1436246436),
			StringResources.GetString(1436170334), StringResources.GetString(1436246383), StringResources.GetString(1436246448),
			StringResources.GetString(1436170253), StringResources.GetString(1436170360)
		})
		{
			string attributeValue = reader[attributeName];
			if (!string.IsNullOrEmpty(attributeValue))
				hashAttributes.Add(attributeName, attributeValue);
		}

		protection.SetHashAttributes(hashAttributes);
	}

	private static DocumentProtection ReadDocumentProtection(XmlPartReader reader)
	{
		// LimitFormatting defaults to false and enforcement defaults to true when their attributes
		// are absent; the restriction comes from the parser given the raw attribute, which may be
		// null.
		var protection = new DocumentProtection()
		{
			LimitFormatting = reader.GetBoolean(StringResources.GetString(1436170544), false),
			EnforceEditingRestriction = reader.GetBoolean(StringResources.GetString(1436170463), true),
			EditingRestriction = EnumNames.ParseEditingRestriction(reader[StringResources.GetString(1436170477)])
		};
		protection.SetHashSettings(ReadProtectionHashSettings(reader));
		return protection;
	}

	/// <summary>
	/// Walks the attributes actually present on the element instead of looking each name up, so
	/// only present attributes are copied.
	/// </summary>
	private static DocumentProtection.HashSettings ReadProtectionHashSettings(XmlPartReader reader)
	{
		DocumentProtection.HashSettings settings = null;

		foreach (KeyValuePair<string, string> attribute in reader.GetReader())
		{
			// Names that start with a fixed resource prefix lose their first two characters, so
			// prefixed and unprefixed spellings land on the same key; the cut is two characters
			// whatever the prefix length.
			string name = attribute.Key.StartsWith(StringResources.GetString(1436307593), StringComparison.Ordinal)
				? attribute.Key.Substring(2)
				: attribute.Key;

			if (name == StringResources.GetString(1436246419) ||
				name == StringResources.GetString(1436246408) ||
				name == StringResources.GetString(1436170466) ||
				name == StringResources.GetString(1436170422) ||
				name == StringResources.GetString(1436170397) ||
				name == StringResources.GetString(1436246436) ||
				name == StringResources.GetString(1436170334) ||
				name == StringResources.GetString(1436246383) ||
				name == StringResources.GetString(1436246448) ||
				name == StringResources.GetString(1436170253) ||
				name == StringResources.GetString(1436170360) ||
				name == StringResources.GetString(1436170376))
			{
				// The settings object is created only on the first matching attribute, so the
				// method returns null when none of the twelve names is present.
				if (settings == null)
					settings = new DocumentProtection.HashSettings();

				// A later attribute that normalizes to the same name overwrites the earlier value.
				settings[name] = attribute.Value;
			}
		}

		return settings;
	}

	internal static void ValidateEvaluationLimits(DocumentModel document)
	{
		if (ComponentInfo.FreeLimitEnabled.Value && document.TotalParagraphCount - document.LimitedParagraphCount + 20 != 170 &&
			document.LimitedParagraphCount <= document.TotalParagraphCount * 3 * 22)
		{
			throw new Exception(StringResources.GetString(1436305474));
		}
	}

	// =====================================================================
	// Loading - Background
	// =====================================================================

	private void LoadBackground()
	{
		// Background and defaults are read from the part reached through the package root's
		// office-document relationship; the reader keeps only that part's file name, which it
		// later passes to the body reader.
		var backgroundReader = new BackgroundReader();
		backgroundReader.loader = this;
		string partName = GetPackageRoot().GetTargetPartName(new string[] { StringResources.GetString(1436187084),
			RelationshipTypes.OfficeDocument.GetRelationshipType() });
		backgroundReader.fileName = System.IO.Path.GetFileName(partName);
		TryLoadPart(partName, backgroundReader.ReadBackgroundPart);
	}

	/// <summary>
	/// Named colors are tried first and the general parser second. Null input, or any exception
	/// thrown by either lookup, yields null instead of failing the load.
	/// </summary>
	private static Color? ParseColor(string value)
	{
		try
		{
			if (value == null)
				return null;

			Color color;
			if (!ColorNames.TryGetColor(value, out color))
				color = EnumNames.ParseColor(value, true);

			return color;
		}
		catch
		{
			return null;
		}
	}

	private Brush ReadBackgroundBrush(XmlPartReader reader, DocxBodyReader bodyReader)
	{
		// The element's own color attribute is parsed before anything else and becomes the solid
		// fill used when no pattern brush is built.
		Color color = EnumNames.ParseColor(reader[StringResources.GetString(1436184273)], true);
		PackageRelations relations = GetPackageRelations();
		Brush brush = null;

		foreach (XmlPartReader child in reader.GetChildren())
		{
			// The matching child is re-read from its outer XML through a separate LightXmlReader,
			// so its attributes and children can be walked on their own.
			if (child.GetLocalName() == StringResources.GetString(1436234187))
			{
				string backgroundXml = child.GetOuterXml();
				using (var xmlReader = new LightXmlReader(backgroundXml, false))
				{
					xmlReader.Read();
					var element = new XmlPartReader(xmlReader);
					Color? defaultColor = ParseColor(element[StringResources.GetString(1436168413)]);

					foreach (XmlPartReader fill in element.GetChildren())
					{
						// A fill child builds a pattern brush only when its type attribute equals
						// a fixed value; each such child replaces the brush built by an earlier
						// one, so the last one wins.
						if (fill.GetLocalName() == StringResources.GetString(1436159327) &&
							fill[StringResources.GetString(1436103859)] == StringResources.GetString(1436168934))
						{
							Color? foreground = ParseColor(fill[StringResources.GetString(1436184273)]);
							// The foreground falls back to the element's default color and then to
							// white, while the background falls straight back to white. For
							// example, no foreground attribute with a red default gives red on
							// white.
							Color foregroundColor = foreground.HasValue
								? foreground.Value
								: (defaultColor.HasValue ? defaultColor.Value : Color.White);

							Color? background = ParseColor(fill[StringResources.GetString(1436168429)]);
							Color backgroundColor = background.HasValue ? background.Value : Color.White;

							brush = new PatternBrush(bodyReader.ParsePatternStyle(fill[StringResources.GetString(1436181440)]),
								foregroundColor, backgroundColor);
						}
					}

					// When nothing in this child became a brush, its XML is appended to the
					// preserved background XML so it is not lost.
					if (brush == null && relations != null)
						relations.SetBackgroundXml(relations.GetBackgroundXml() + backgroundXml);
				}
			}
			else if (relations != null)
			{
				// Any other child is appended as raw XML as well, concatenated in document order.
				relations.SetBackgroundXml(relations.GetBackgroundXml() + child.GetOuterXml());
			}
		}

		// Without a pattern brush, the result is a SolidColorBrush of the color attribute, so a
		// non-null brush is returned on every path that does not throw.
		if (brush == null)
			brush = new SolidColorBrush() { Color = color };

		return brush;
	}

	// =====================================================================
	// Post Actions
	// =====================================================================

	private void RemoveInvalidBookmarks()
	{
		var document = GetModel();
		// A bookmark counts as invalid when its start or its end is missing. Invalid entries are
		// collected first and removed in a second pass, because removing inside a foreach over the
		// same collection would break the enumeration.
		var invalidBookmarks = new List<Bookmark>();
		foreach (Bookmark bookmark in document.Bookmarks)
		{
			if (bookmark.Start == null || bookmark.End == null)
				invalidBookmarks.Add(bookmark);
		}

		foreach (Bookmark invalidBookmark in invalidBookmarks)
		{
			document.Bookmarks.Remove(invalidBookmark);
		}
	}

	// =====================================================================
	// Misc Helpers
	// =====================================================================

	private bool TryLoadPart(string partName, Action<Stream> streamAction)
	{
		// The bool reports whether the part was found and read; LoadSettings relies on it to
		// choose the default compatibility mode.
		return package.TryLoadPart(partName, streamAction);
	}

	// =====================================================================
	// Loading - FootnotesAndEndnotes
	// =====================================================================

	private Dictionary<int, Note> LoadNotes(NoteType noteType)
	{
		var noteReader = new NoteReader();
		noteReader.loader = this;
		noteReader.noteType = noteType;
		// The notes map starts as null, and only reading the part can fill it.
		noteReader.notes = null;

		string partName;
		// Each note type gets its own part name, element tag and default location from the
		// matching settings; any other value throws ArgumentException before any part is read.
		switch (noteReader.noteType)
		{
			case NoteType.Footnote:
				partName = StringResources.GetString(1436305495);
				noteReader.noteTag = StringResources.GetString(1436182250);
				noteReader.location = GetModel().Settings.Footnote.DefaultLocation;
				break;
			case NoteType.Endnote:
				partName = StringResources.GetString(1436305533);
				noteReader.noteTag = StringResources.GetString(1436182484);
				noteReader.location = GetModel().Settings.Endnote.DefaultLocation;
				break;
			default:
				throw new ArgumentException(StringResources.GetString(1436305412), StringResources.GetString(1436305451));
		}

		TryLoadPart(partName, noteReader.ReadNotePart);

		// A missing part, a part without notes and an empty map all return null. The
		// null-conditional comparison is false both for a null map and for a count of zero, so the
		// negation is true in each case.
		if (!(noteReader.notes?.Count > 0))
			return null;

		return noteReader.notes;
	}

	// =====================================================================
	// Loading - Revision info
	// =====================================================================

	private void LoadRevisionInfo()
	{
		package.LoadPart(StringResources.GetString(1436305440), ReadRevisionInfoPart, false);
	}

	/// <summary>
	/// Each matching child's raw XML is stored on the entry and then parsed again from that stored
	/// text; other children are ignored, and the entry is appended even when it has neither.
	/// </summary>
	private static void ReadRevisionEntry(XmlPartReader reader, RevisionData data)
	{
		var entry = new RevisionEntry();

		foreach (XmlPartReader child in reader.GetChildren())
		{
			string name = child.GetLocalName();
			if (name == StringResources.GetString(1436162453))
			{
				entry.SetKeywordsXml(child.GetOuterXml());
				ReadKeywords(entry.GetKeywordsXml(), entry);
			}
			else if (name == StringResources.GetString(1436162318))
			{
				entry.SetColorsXml(child.GetOuterXml());
				ReadThemeColors(entry.GetColorsXml(), entry);
			}
		}

		data.GetEntries().Add(entry);
	}

	private static void ReadKeywords(string xml, RevisionEntry entry)
	{
		var collector = new KeywordCollector();
		collector.entry = entry;
		XmlPartReader.Read(xml, collector.CollectKeywords);
	}

	private static void ReadThemeColors(string xml, RevisionEntry entry)
	{
		var colorReader = new ThemeColorReader();
		colorReader.entry = entry;
		XmlPartReader.Read(xml, colorReader.ReadThemeColors);
	}

	// =====================================================================
	// Loading - Comments
	// =====================================================================

	private void LoadComments()
	{
		// A single map from comment paragraph id to comment links the two steps, so the content
		// part must be read before the resolve part.
		var comments = new Dictionary<int, Comment>();
		LoadCommentContent(comments);
		LoadCommentResolve(comments);
	}

	private void LoadCommentContent(IDictionary<int, Comment> comments)
	{
		var contentReader = new CommentContentReader();
		contentReader.loader = this;
		// The content reader fills the map; a comment with several paragraphs is entered once
		// under each paragraph's id.
		contentReader.commentsByParagraphId = comments;
		package.LoadPart(StringResources.GetString(1436306398), contentReader.ReadCommentContentPart, true);
	}

	private void LoadCommentResolve(Dictionary<int, Comment> comments)
	{
		var resolveReader = new CommentResolveReader();
		resolveReader.comments = comments;
		package.LoadPart(StringResources.GetString(1436306405), resolveReader.ReadCommentResolvePart, true);
	}

	// =====================================================================
	// Loading - VBA macros
	// =====================================================================

	private void LoadVbaProject()
	{
		// Nothing happens unless the package holds a part under the VBA project's default name.
		string partName = RelationshipTypes.VbaProject.GetDefaultPartName();
		if (!GetPackageRoot().GetParts().Contains(partName))
			return;

		ReadPackagePart(partName, stream => { VbaProjectLoader.Load(GetModel(), stream); });

		package.CollectRelationships(partName, GetModel().VbaProject.GetRelationships());
		package.GetProcessedParts().Add(partName, true);
	}

	private void LoadExtensionPart()
	{
		package.LoadPart(StringResources.GetString(1436306308), ReadExtensionPart, true);
	}

	private void ResolveCommentAnchors()
	{
		foreach (Comment comment in GetModel().Comments)
		{
			// A start/end pair replaces the reference mark only for comments with neither anchor.
			// For example, a mark at index 3 gets CommentStart at 3 and CommentEnd at 4, which
			// shifts the mark to 5 before it is removed. A comment that already has an anchor just
			// loses its mark.
			if (comment.ReferenceMark != null)
			{
				InlineCollection inlines = comment.ReferenceMark.ParentCollection;
				if (comment.Start == null && comment.End == null)
				{
					int index = inlines.IndexOf(comment.ReferenceMark);
					inlines.Insert(index, new CommentStart(GetModel(), comment));
					inlines.Insert(index + 1, new CommentEnd(GetModel(), comment));
				}

				inlines.Remove(comment.ReferenceMark);
			}
		}
	}

	// =====================================================================
	// Unsupported parts
	// =====================================================================

	private void PreserveUnsupportedParts()
	{
		// Without a relations store, nothing is preserved and Complete is not called.
		PackageRelations relations = GetPackageRelations();
		if (relations == null)
			return;

		// A fixed part name is marked processed before collecting, so it is not kept as an
		// unsupported part.
		if (!package.GetProcessedParts().ContainsKey(StringResources.GetString(1436306348)))
			package.GetProcessedParts().Add(StringResources.GetString(1436306348), true);

		CollectUnsupportedParts(relations);
		relations.Complete();
	}

	private void CollectUnsupportedParts(PackageRelations relations)
	{
		foreach (PackagePartItem part in GetPackageRoot().GetParts())
		{
			string contentType = part.GetContentType();
			// A part is skipped when it has one of three fixed content types, a name containing a
			// fixed fragment, the extension part's name, or a properties content type, or when the
			// relations store already knows it.
			if (contentType != StringResources.GetString(1436185501) &&
				contentType != StringResources.GetString(1436184908) &&
				contentType != StringResources.GetString(1436187174) &&
				!part.GetName().Contains(StringResources.GetString(1436306361)) &&
				part.GetName() != StringResources.GetString(1436306308) &&
				!IsPropertiesPart(part) &&
				!relations.ContainsPart(part))
			{
				bool processed;
				// Parts flagged processed are skipped; parts missing from the processed map, or
				// present with false, are preserved.
				if (!package.GetProcessedParts().TryGetValue(part.GetName(), out processed) || !processed)
					relations.AddPart(GetExternalPart(part), false);
			}
		}

		// externalParts can also hold parts reached only through relationships of a preserved
		// part, so their data is loaded here as well; entries that already have data are left
		// alone.
		if (externalParts != null)
		{
			foreach (KeyValuePair<PackagePartItem, ExternalPart> entry in externalParts)
			{
				var contentReader = new PartContentReader();
				contentReader.entry = entry;
				if (contentReader.entry.Value.GetData() == null)
					package.LoadPart(contentReader.entry.Key.GetName(), contentReader.ApplyPartContent, false);
			}
		}
	}

	private static bool IsPropertiesPart(PackagePartItem part)
	{
		return part.GetContentType() == ContentTypes.CoreProperties.GetValue() ||
			part.GetContentType() == ContentTypes.ExtendedProperties.GetValue() ||
			part.GetContentType() == ContentTypes.CustomProperties.GetValue();
	}

	/// <summary>
	/// A part is cached before its relationships are followed. A relationship loop therefore comes
	/// back to the cached ExternalPart instead of recursing without end, and a part shared by
	/// several parents is preserved only once.
	/// </summary>
	private ExternalPart GetExternalPart(PackagePartItem part)
	{
		if (externalParts == null)
			externalParts = new Dictionary<PackagePartItem, ExternalPart>();

		ExternalPart externalPart;
		if (!externalParts.TryGetValue(part, out externalPart))
		{
			externalParts.Add(part, externalPart = new ExternalPart(part.GetName(), part.GetContentType(), part.GetCompression()));

			if (part.HasRelationships())
			{
				foreach (RelationshipEntry relationship in part.GetRelationships())
				{
					// An external relationship keeps its raw target. An internal one becomes an
					// ExternalPart recursively, and an internal relationship whose target part
					// does not resolve is dropped.
					object target;
					if (relationship.IsExternal())
					{
						target = relationship.GetTarget();
					}
					else
					{
						if (relationship.GetTargetPart() == null)
							continue;

						target = GetExternalPart(relationship.GetTargetPart());
					}

					var reference = new PartReference(relationship.GetId(), relationship.GetRelationshipType(), target);
					externalPart.AddReference(reference);
				}
			}
		}

		return externalPart;
	}

	private static NoteLocation NormalizeNoteLocation(NoteLocation location, bool isFootnote)
	{
		// For footnotes, end-of-section and end-of-document placements map to BelowText; other
		// footnote locations, and every endnote location, pass through unchanged.
		if (isFootnote && (location == NoteLocation.EndOfSection || location == NoteLocation.EndOfDocument))
			return NoteLocation.BelowText;

		return location;
	}

	// =====================================================================
	// Loading - CustomXmlPart
	// =====================================================================

	private void LoadCustomXmlParts()
	{
		// Relationships come from the main document part. Only those of one fixed type are
		// followed, each resolved against a fixed base path before its part is loaded.
		foreach (RelationshipEntry relationship in GetPackageRoot().GetTargetPart(new string[] { StringResources.GetString(1436187084),
			RelationshipTypes.OfficeDocument.GetRelationshipType() }).GetRelationships())
		{
			if (relationship.GetRelationshipType() == StringResources.GetString(1436187707))
			{
				var partWriter = new CustomXmlPartWriter();
				partWriter.loader = this;
				partWriter.partName = DocxPackage.ResolveTarget(relationship.GetTarget(), relationship.IsExternal(), StringResources.GetString(1436329224));
				package.TryLoadPart(partWriter.partName, partWriter.WriteCustomXmlPart);
			}
		}
	}

	private void ReadCustomXmlPart(string partName, Stream stream)
	{
		var holder = new CustomXmlPartHolder();
		holder.part = new CustomXmlPart();
		// The whole stream is copied into memory and stored as the part's data before any
		// properties are looked for.
		holder.part.Data = StreamHelper.ReadToMemory(stream).ToArray();

		var relationships = new List<RelationshipEntry>();
		package.CollectRelationships(partName, relationships);

		string partFileName = System.IO.Path.GetFileName(partName);
		// With relationships, only the first one of the matching type is loaded; without any, a
		// properties file name is derived from the item's file name.
		if (relationships.Count > 0)
		{
			foreach (RelationshipEntry relationship in relationships)
			{
				if (relationship.GetRelationshipType() == StringResources.GetString(1436188512))
				{
					// A target starting with '/' is used as is. Otherwise the file name inside
					// partName is replaced by the target; string.Replace replaces every occurrence
					// of that file name in the path.
					string target = relationship.GetTarget().StartsWith('/')
						? relationship.GetTarget()
						: partName.Replace(partFileName, relationship.GetTarget());
					package.TryLoadPart(target, holder.ReadCustomXmlItem);
					break;
				}
			}
		}
		else
		{
			string propsFileName = GetItemPropsFileName(partFileName);
			if (propsFileName != null)
				package.TryLoadPart(partName.Replace(partFileName, propsFileName), holder.ReadCustomXmlProps);
		}

		package.GetPartObjects()[partName] = holder.part;
		GetModel().CustomXmlParts.Add(holder.part);
	}

	private static string GetItemPropsFileName(string itemFileName)
	{
		// Returns null unless the name matches a fixed pattern. Otherwise a fixed fragment is
		// inserted after the first four characters, so a name abcd7.xml becomes abcd, then the
		// fragment, then 7.xml.
		if (!Regex.IsMatch(itemFileName, StringResources.GetString(1436306247)))
			return null;

		return itemFileName.Substring(0, 4) + StringResources.GetString(1436306258) + itemFileName.Substring(4);
	}

	private static Action<XmlPartReader> CreateCustomXmlIdReader(CustomXmlPart customXmlPart)
	{
		// The returned delegate writes into the given part, so the item and props callbacks share
		// one implementation.
		var idReader = new CustomXmlIdReader();
		idReader.part = customXmlPart;
		return idReader.ReadCustomXmlId;
	}

	// =====================================================================
	// Part callbacks
	// =====================================================================

	private void OnThemeLoaded(Stream stream)
	{
		package.Theme = ReadTheme(stream);
	}

	private void OnFontTableLoaded(Stream stream)
	{
		// Stores null when the table has no substitutions, as ReadFontTable returns.
		GetModel().FontSubstitutions = ReadFontTable(stream);
	}

	private void ReadAppPropertiesPart(Stream stream)
	{
		XmlPartReader.Read(stream, ApplyAppProperties);
	}

	private void ApplyAppProperties(XmlPartReader reader)
	{
		if (reader.GetLocalName() != StringResources.GetString(1436102801))
			throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436102801), reader.GetLocalName()));

		ReadAppProperties(reader, GetModel().DocumentProperties.BuiltIn);
	}

	private void ApplyCustomProperties(XmlPartReader reader)
	{
		// Checks the same root element name as ApplyAppProperties before the custom properties are
		// read.
		if (reader.GetLocalName() != StringResources.GetString(1436102801))
			throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436102801), reader.GetLocalName()));

		ReadCustomProperties(reader, GetModel().DocumentProperties.Custom);
	}

	private void ReadRevisionInfoPart(Stream stream)
	{
		XmlPartReader.Read(stream, ApplyRevisionInfo);
	}

	private void ApplyRevisionInfo(XmlPartReader reader)
	{
		// The children of one fixed element are read as revision entries. Every other child is
		// kept as raw XML keyed by its local name, so a repeated name keeps only the last.
		var data = new RevisionData();
		data.SetOptions(new RevisionOptions());

		foreach (XmlPartReader child in reader.GetChildren())
		{
			if (child.GetLocalName() == StringResources.GetString(1436162546))
			{
				foreach (XmlPartReader entry in child.GetChildren())
				{
					ReadRevisionEntry(entry, data);
				}
			}
			else
			{
				data.GetAttributes()[child.GetLocalName()] = child.GetOuterXml();
			}
		}

		package.GetPreservedInfo().SetRevisionData(data);
	}

	private void ReadExtensionPart(Stream stream)
	{
		XmlPartReader.Read(stream, ApplyExtensionPart);
	}

	// =====================================================================
	// Readers
	// =====================================================================

	private sealed class KeywordCollector
	{
		internal RevisionEntry entry;

		internal void CollectKeywords(XmlPartReader reader)
		{
			// Adds the value attribute of each child with the matching name, in document order.
			foreach (XmlPartReader child in reader.GetChildren())
			{
				if (child.GetLocalName() == StringResources.GetString(1436044874))
				{
					entry.AddKeyword(child[StringResources.GetString(1436184293)]);
				}
			}
		}
	}

	private sealed class FontSubstitutionReader
	{
		/// <summary>
		/// Shared map supplied by ReadFontTable, which inspects it after the read.
		/// </summary>
		internal Dictionary<string, IEnumerable<string>> substitutions;

		internal void ReadFontSubstitutionNode(XmlPartReader reader)
		{
			if (reader.GetLocalName() != StringResources.GetString(1436182427))
				throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436182427), reader.GetLocalName()));

			foreach (XmlPartReader child in reader.GetChildren())
			{
				if (child.GetLocalName() == StringResources.GetString(1436181768))
				{
					// Fonts without a name attribute are skipped.
					string fontName = child[StringResources.GetString(1436044874)];
					if (fontName == null)
						continue;

					foreach (XmlPartReader tmp in child.GetChildren())
					{
						// Only the first child with the matching name is used, and a missing value
						// attribute ends the search for that font. The value is split on space
						// separators with empty entries dropped, so "A  B" gives A and B. A later
						// font with the same name overwrites the earlier one.
						if (tmp.GetLocalName() == StringResources.GetString(1436182447))
						{
							string fontsSubst = tmp[StringResources.GetString(1436184293)];
							if (fontsSubst == null)
								break;

							substitutions[fontName] = fontsSubst.Split(SplitHelpers.SpaceSeparators, StringSplitOptions.RemoveEmptyEntries);
							break;
						}
					}
				}
			}
		}
	}

	private sealed class SettingsItemReader
	{
		/// <summary>
		/// The outer XML of one compatibility child, preserved when ApplySettingsItem does not map
		/// it.
		/// </summary>
		internal string outerXml;
		internal SettingsContext context;

		internal void ApplySettingsItem(XmlPartReader reader)
		{
			bool handled = false;
			string name = reader.GetLocalName();

			if (name == StringResources.GetString(1436305881))
			{
				// Boolean items here treat a missing value attribute as true.
				context.loader.GetModel().Settings.SetGrowAutofit(reader.GetBoolean(StringResources.GetString(1436184293), true));
				handled = true;
			}
			else if (name == StringResources.GetString(1436157132))
			{
				context.loader.GetModel().Settings.DoNotExpandShiftReturn = reader.GetBoolean(StringResources.GetString(1436184293), true);
				handled = true;
			}
			else if (name == StringResources.GetString(1436157226))
			{
				context.loader.GetModel().Settings.SetDoNotBreakWrappedTables(reader.GetBoolean(StringResources.GetString(1436184293), true));
				handled = true;
			}
			else if (name == StringResources.GetString(1436305895))
			{
				context.loader.GetModel().Settings.SetSplitPageBreakAndParagraphMark(reader.GetBoolean(StringResources.GetString(1436184293), true));
				handled = true;
			}
			else if (name == StringResources.GetString(1436170574))
			{
				int compatibilityMode;
				// The compatibility mode is taken only when the name and URI attributes equal
				// fixed values and the value parses as an invariant integer; otherwise the item
				// stays unhandled and its XML is preserved.
				if (reader[StringResources.GetString(1436044874)] == StringResources.GetString(1436170586) &&
					reader[StringResources.GetString(1436170594)] == StringResources.GetString(1436170616) &&
					int.TryParse(reader[StringResources.GetString(1436184293)], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out compatibilityMode))
				{
					context.loader.GetModel().Settings.CompatibilityMode = compatibilityMode;
					handled = true;
				}
			}
			else if (name == StringResources.GetString(1436157463))
			{
				context.loader.GetModel().Settings.SetNoTabHangIndent(reader.GetBoolean(StringResources.GetString(1436184293), true));
				handled = true;
			}
			else if (name == StringResources.GetString(1436157288))
			{
				context.loader.GetModel().Settings.SetDoNotUseHtmlParagraphAutoSpacing(reader.GetBoolean(StringResources.GetString(1436184293), true));
				handled = true;
			}

			// Unhandled items are kept only when relations exist.
			if (!handled && context.relations != null)
				context.relations.AddCompatibilitySetting(outerXml);
		}
	}

	private sealed class DocumentSettingsReader
	{
		internal DocumentModel model;
		internal List<RelationshipEntry> remainingRelationships;
		internal DocxLoader loader;
		internal PackageRelations relations;

		internal void ReadDocumentSettingsPart(Stream stream)
		{
			XmlPartReader.Read(stream, ApplyDocumentSettings);
		}

		internal void ApplyDocumentSettings(XmlPartReader reader)
		{
			// The root must be the settings element, or an InvalidOperationException names both
			// the expected and the actual element.
			if (reader.GetLocalName() != StringResources.GetString(1436185609))
				throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436185609), reader.GetLocalName()));

			foreach (XmlPartReader child in reader.GetChildren())
			{
				string name = child.GetLocalName();

				if (name == StringResources.GetString(1436309377))
				{
					DocxLoader.ReadWriteProtection(child, model.WriteProtection);
				}
				else if (name == StringResources.GetString(1436148803))
				{
					model.ViewOptions.ViewType = EnumNames.ParseViewType(child[StringResources.GetString(1436184293)]);
				}
				else if (name == StringResources.GetString(1436156871))
				{
					// The parsed value, with a default of 100, is multiplied by 100 and truncated,
					// and is then kept only within 10 to 500. A parsed 1.25 gives 125, while a
					// missing attribute gives 10000, which is dropped and leaves Zoom unchanged.
					int zoom = (int)(EnumNames.ParseDouble(child[StringResources.GetString(1436054726)], 100d) * 100d);
					if (zoom >= 10 && zoom <= 500)
						model.ViewOptions.Zoom = zoom;
				}
				else if (name == StringResources.GetString(1436156901))
				{
					model.Settings.MirrorPageMargins = child.GetBoolean(StringResources.GetString(1436184293), true);
				}
				else if (name == StringResources.GetString(1436309184))
				{
					model.Settings.SetAlignBordersAndEdges(child.GetBoolean(StringResources.GetString(1436184293), true));
				}
				else if (name == StringResources.GetString(1436309221))
				{
					model.Settings.SetBordersDoNotSurroundHeader(child.GetBoolean(StringResources.GetString(1436184293), true));
				}
				else if (name == StringResources.GetString(1436309124))
				{
					model.Settings.SetBordersDoNotSurroundFooter(child.GetBoolean(StringResources.GetString(1436184293), true));
				}
				else if (name == StringResources.GetString(1436156679))
				{
					model.Settings.SetGutterAtTop(child.GetBoolean(StringResources.GetString(1436184293), true));
				}
				else if (name == StringResources.GetString(1436156913))
				{
					var matcher = new NameMatcher();
					matcher.id = child[StringResources.GetString(1436181440)];
					// First throws InvalidOperationException when no remaining relationship has
					// the element's id. The matched relationship is removed so LoadSettings does
					// not also preserve it.
					RelationshipEntry relationship = remainingRelationships.First(matcher.MatchesRelationId);
					model.Settings.AttachedTemplate = relationship.GetTarget();
					remainingRelationships.Remove(relationship);
				}
				else if (name == StringResources.GetString(1436309068))
				{
					model.Settings.UpdateStylesOnOpen = child.GetBoolean(StringResources.GetString(1436184293), true);
				}
				else if (name == StringResources.GetString(1436309083))
				{
					model.Settings.TrackRevisions = child.GetBoolean(StringResources.GetString(1436184293), true);
				}
				else if (name == StringResources.GetString(1436170537))
				{
					model.Protection = DocxLoader.ReadDocumentProtection(child);
				}
				else if (name == StringResources.GetString(1436156577))
				{
					model.Settings.DefaultTabStop = EnumNames.ParseLength(child[StringResources.GetString(1436184293)], LengthUnit.Twip);
				}
				else if (name == StringResources.GetString(1436156799))
				{
					// The flag goes to the package rather than the model; a missing value
					// attribute counts as true.
					loader.package.SetDocumentFlag(child.GetBoolean(StringResources.GetString(1436184293), true));
				}
				else if (name == StringResources.GetString(1436309005))
				{
					model.Settings.BookFoldPrintingReverse = child.GetBoolean(StringResources.GetString(1436184293), true);
				}
				else if (name == StringResources.GetString(1436309155))
				{
					bool bookFoldPrinting;
					// A failed TryGetAttribute, whether the attribute is missing or unparsable,
					// leaves the value true.
					if (!child.TryGetAttribute<bool>(StringResources.GetString(1436184293), out bookFoldPrinting))
						bookFoldPrinting = true;

					model.Settings.BookFoldPrinting = bookFoldPrinting;
				}
				else if (name == StringResources.GetString(1436309346))
				{
					// A missing sheet count reads as 0.
					model.Settings.BookFoldPrintingSheets = child.GetInt32(StringResources.GetString(1436184293), 0);
				}
				else if (name == StringResources.GetString(1436156468))
				{
					// Stored inverted: the value attribute, defaulting to true, is negated before
					// SetShadeFormData.
					model.Settings.SetShadeFormData(!child.GetBoolean(StringResources.GetString(1436184293), true));
				}
				else if (name == StringResources.GetString(1436309288))
				{
					model.Settings.TwoPagesOnOne = child.GetBoolean(StringResources.GetString(1436184293), true);
				}
				else if (name == StringResources.GetString(1436157408))
				{
					// ReadCompatibility handles unknown compatibility items itself, so they do not
					// reach the preservation branch below.
					loader.ReadCompatibility(child);
				}
				else if (name == StringResources.GetString(1436309011))
				{
					loader.ReadDocumentVariables(child);
				}
				else if (name == StringResources.GetString(1436156232))
				{
					// Footnote and endnote settings share one reader, and the flag tells it which
					// kind it is reading.
					DocxLoader.ReadNoteSettings(child, loader.GetModel().Settings.Footnote, true);
				}
				else if (name == StringResources.GetString(1436309029))
				{
					DocxLoader.ReadNoteSettings(child, loader.GetModel().Settings.Endnote, false);
				}
				else if (name == StringResources.GetString(1436309419))
				{
					// The element's presence alone turns automatic hyphenation on; no attribute is
					// read.
					model.HyphenationOptions.AutoHyphenation = true;
				}
				else if (name == StringResources.GetString(1436309253))
				{
					model.HyphenationOptions.MaxConsecutiveHyphens = child.GetInt32(StringResources.GetString(1436184293), 0);
				}
				else if (name == StringResources.GetString(1436309429))
				{
					model.HyphenationOptions.Zone = EnumNames.ParseLength(child[StringResources.GetString(1436184293)], LengthUnit.Twip);
				}
				else if (name == StringResources.GetString(1436309094))
				{
					// The element's presence alone turns off hyphenation of capitals.
					model.HyphenationOptions.HyphenateCaps = false;
				}
				else if (name == StringResources.GetString(1436309300))
				{
					// Takes effect only if the theme was loaded before the settings; otherwise the
					// three language attributes are discarded.
					if (loader.package.Theme != null)
					{
						loader.package.Theme.GetFonts().SetLanguages(child[StringResources.GetString(1436184293)],
							child[StringResources.GetString(1436180728)], child[StringResources.GetString(1436162342)]);
					}
				}
				else if (name == StringResources.GetString(1436309045))
				{
					// Mail merge XML is stored only when relations exist.
					if (relations != null)
						model.Settings.MailMerge.SetSettingsXml(child.GetOuterXml());
				}
				else if (name != StringResources.GetString(1436305861) && name != StringResources.GetString(1436309343) && relations != null)
				{
					relations.AddSetting(child.GetOuterXml());
				}
			}
		}
	}

	private sealed class CommentResolveReader
	{
		internal Dictionary<int, Comment> comments;

		internal void ReadCommentResolvePart(Stream stream)
		{
			XmlPartReader.Read(stream, ApplyCommentResolve);
		}

		internal void ApplyCommentResolve(XmlPartReader reader)
		{
			foreach (XmlPartReader child in reader.GetChildren())
			{
				// Paragraph ids are hexadecimal. int.Parse with HexNumber reads them as raw 32-bit
				// values, so 7FFFFFFF is int.MaxValue and 80000000 is int.MinValue. A missing or
				// malformed id throws and aborts reading this part.
				int paragraphId = int.Parse(child[StringResources.GetString(1436309658)], NumberStyles.HexNumber, CultureInfo.InvariantCulture);

				Comment comment;
				// Ids that are not in the content map are ignored.
				if (comments.TryGetValue(paragraphId, out comment) && comment != null)
				{
					// Resolved defaults to false. The parent id is parsed the same way, and an
					// unknown parent leaves ReplyTo unchanged.
					comment.Resolved = child.GetBoolean(StringResources.GetString(1436305801), false);
					Comment parent;
					if (child[StringResources.GetString(1436305822)] != null &&
						comments.TryGetValue(int.Parse(child[StringResources.GetString(1436305822)], NumberStyles.HexNumber, CultureInfo.InvariantCulture), out parent))
					{
						comment.ReplyTo = parent;
					}
				}
			}
		}
	}

	private sealed class BackgroundReader
	{
		internal DocxLoader loader;
		internal string fileName;

		internal void ReadBackgroundPart(Stream stream)
		{
			XmlPartReader.Read(stream, ApplyBackground);
		}

		internal void ApplyBackground(XmlPartReader reader)
		{
			if (reader.GetLocalName() != StringResources.GetString(1436185146))
				throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436185146), reader.GetLocalName()));

			Brush brush = null;
			// One body reader serves both children; the background branch sets its part name
			// before the brush is read.
			var bodyReader = new DocxBodyReader(loader.package, loader.preserveUnsupportedFeatures);

			foreach (XmlPartReader child in reader.GetChildren())
			{
				string name = child.GetLocalName();
				if (name == StringResources.GetString(1436234187))
				{
					bodyReader.SetPartName(fileName);
					brush = loader.ReadBackgroundBrush(child, bodyReader);
				}
				else if (name == StringResources.GetString(1436160999))
				{
					bodyReader.ReadBody(child, fileName);
					// Defaults are copied only when the body was not skipped and produced
					// defaults. They replace the model's character and paragraph formats, view
					// options and write protection, including any values those already held.
					if (!bodyReader.IsSkipped && bodyReader.Defaults != null)
					{
						loader.GetModel().DefaultCharacterFormat = bodyReader.Defaults.GetCharacterFormat();
						loader.GetModel().DefaultParagraphFormat = bodyReader.Defaults.GetParagraphFormat();
						loader.GetModel().ViewOptions = bodyReader.Defaults.GetViewOptions();
						loader.GetModel().WriteProtection = bodyReader.Defaults.GetWriteProtection();
					}
				}
			}

			// A null or empty brush is ignored. When the document has no section, one is created
			// so the background has somewhere to go.
			if (brush?.IsEmpty == false)
			{
				DocumentModel document = loader.GetModel();
				if (document.Sections.Count == 0)
				{
					document.Sections.Add(new Section(document));
				}

				document.Sections[0].PageSetup.PageBackground = brush;
			}
		}
	}

	private sealed class CustomXmlIdReader
	{
		internal CustomXmlPart part;

		internal void ReadCustomXmlId(XmlPartReader reader)
		{
			if (reader.GetLocalName() != StringResources.GetString(1436305835))
				throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436305835), reader.GetLocalName()));

			// An empty or missing id is replaced by a new GUID formatted with a fixed specifier.
			part.Id = reader[StringResources.GetString(1436305847)];
			if (string.IsNullOrEmpty(part.Id))
				part.Id = Guid.NewGuid().ToString(StringResources.GetString(1436081265));

			foreach (XmlPartReader child in reader.GetChildren())
			{
				// Only the first matching child supplies schema references; the method returns
				// after reading it.
				if (child.GetLocalName() == StringResources.GetString(1436305738))
				{
					foreach (XmlPartReader schema in child.GetChildren())
					{
						if (schema.GetLocalName() == StringResources.GetString(1436305753))
							part.Schemas.Add(schema[StringResources.GetString(1436170594)]);
					}

					return;
				}
			}
		}
	}

	private sealed class CommentContentReader
	{
		internal DocxLoader loader;
		internal IDictionary<int, Comment> commentsByParagraphId;

		internal void ReadCommentContentPart(Stream stream)
		{
			XmlPartReader.Read(stream, ApplyCommentContent);
		}

		internal void ApplyCommentContent(XmlPartReader reader)
		{
			// One comment reader, built with a fixed part name, is reused for every comment in the
			// part.
			var commentReader = new DocxCommentReader(loader.package, StringResources.GetString(1436308667));

			foreach (XmlPartReader child in reader.GetChildren())
			{
				Comment comment = commentReader.ReadComment(child);
				foreach (Block block in comment.Blocks)
				{
					var paragraph = block as Paragraph;
					if (paragraph != null)
						commentsByParagraphId[paragraph.GetParagraphId()] = comment;
				}

				// Each comment is added to the model even when it has no paragraphs and so no
				// entry in the map.
				loader.GetModel().Comments.AddInternal(comment);
			}
		}
	}

	private sealed class CustomXmlPartWriter
	{
		internal string partName;
		internal DocxLoader loader;

		internal void WriteCustomXmlPart(Stream stream)
		{
			// Forwards the stream to ReadCustomXmlPart together with the part name captured when
			// the object was created.
			loader.ReadCustomXmlPart(partName, stream);
		}
	}

	private sealed class PartContentReader
	{
		internal KeyValuePair<PackagePartItem, ExternalPart> entry;

		internal void ApplyPartContent(Stream stream)
		{
			// Loads the stream into the ExternalPart held by the captured entry.
			entry.Value.Load(stream);
		}
	}

	private sealed class SettingsContext
	{
		/// <summary>
		/// Shared by every compatibility item read from one element.
		/// </summary>
		internal DocxLoader loader;
		internal PackageRelations relations;
	}

	private sealed class ColorSchemeReader
	{
		internal Dictionary<string, Color> colors;
		internal List<Color> colorList;
		internal ThemeFonts fonts;

		internal void ReadColorSchemeNode(XmlPartReader reader)
		{
			if (reader.GetLocalName() != StringResources.GetString(1436187283))
				throw new InvalidOperationException(ErrorMessages.UnexpectedElement(StringResources.GetString(1436187283), reader.GetLocalName()));

			foreach (XmlPartReader themeElements in reader.GetChildren())
			{
				// Only children with a fixed name hold the schemes; other children are skipped.
				if (themeElements.GetLocalName() != StringResources.GetString(1436308582))
					continue;

				foreach (XmlPartReader scheme in themeElements.GetChildren())
				{
					string schemeName = scheme.GetLocalName();
					if (schemeName == StringResources.GetString(1436308594))
					{
						foreach (XmlPartReader colorNode in scheme.GetChildren())
						{
							string colorName = colorNode.GetLocalName();
							// Value nodes are tried in order until one yields a color. Every
							// attempt adds to colorList, with EmptyThemeColor for failures, so a
							// color node whose first value fails and second succeeds adds two
							// entries. colorList can therefore be longer than the number of named
							// colors.
							foreach (XmlPartReader valueNode in colorNode.GetChildren())
							{
								Color? color = DrawingColorReader.ReadColor(valueNode, colors);
								colorList.Add(color.HasValue ? color.Value : Color.EmptyThemeColor);
								if (color.HasValue)
								{
									colors[colorName] = color.Value;
									break;
								}
							}
						}

						Color mappedColor;
						// Four pairs copy a color from one name to another when the target name is
						// missing. ColorNames.DefaultThemeColors then fills any name still absent,
						// so lookups by the default names succeed even for sparse schemes.
						if (!colors.ContainsKey(StringResources.GetString(1436308497)) && colors.TryGetValue(StringResources.GetString(1436308519), out mappedColor))
							colors.Add(StringResources.GetString(1436308497), mappedColor);

						if (!colors.ContainsKey(StringResources.GetString(1436308541)) && colors.TryGetValue(StringResources.GetString(1436308531), out mappedColor))
							colors.Add(StringResources.GetString(1436308541), mappedColor);

						if (!colors.ContainsKey(StringResources.GetString(1436309449)) && colors.TryGetValue(StringResources.GetString(1436309471), out mappedColor))
							colors.Add(StringResources.GetString(1436309449), mappedColor);

						if (!colors.ContainsKey(StringResources.GetString(1436309461)) && colors.TryGetValue(StringResources.GetString(1436309483), out mappedColor))
							colors.Add(StringResources.GetString(1436309461), mappedColor);

						foreach (KeyValuePair<string, Color> defaultColor in ColorNames.DefaultThemeColors)
						{
							if (!colors.ContainsKey(defaultColor.Key))
								colors.Add(defaultColor.Key, defaultColor.Value);
						}
					}
					else if (schemeName == StringResources.GetString(1436308482))
					{
						// Fonts for groups missing from the scheme stay null and are passed to
						// ThemeFonts as null.
						string majorLatin = null;
						string majorEastAsian = null;
						string majorBidi = null;
						string minorLatin = null;
						string minorEastAsian = null;
						string minorBidi = null;
						Dictionary<string, string> majorScripts = null;
						Dictionary<string, string> minorScripts = null;

						foreach (XmlPartReader fontNode in scheme.GetChildren())
						{
							string fontNodeName = fontNode.GetLocalName();
							if (fontNodeName == StringResources.GetString(1436309473))
								DocxLoader.ReadThemeFonts(fontNode, out majorLatin, out majorEastAsian, out majorBidi, out majorScripts);
							else if (fontNodeName == StringResources.GetString(1436309489))
								DocxLoader.ReadThemeFonts(fontNode, out minorLatin, out minorEastAsian, out minorBidi, out minorScripts);
						}

						fonts = new ThemeFonts(majorLatin, majorEastAsian, majorBidi, majorScripts,
							minorLatin, minorEastAsian, minorBidi, minorScripts);
					}
				}
			}
		}
	}

	private sealed class NameMatcher
	{
		internal string id;

		internal bool MatchesRelationId(RelationshipEntry relationship)
		{
			// Plain ordinal id comparison, used as the predicate for First in the settings reader.
			return relationship.GetId() == id;
		}
	}

	private sealed class ThemeColorReader
	{
		internal RevisionEntry entry;

		internal void ReadThemeColors(XmlPartReader reader)
		{
			foreach (XmlPartReader child in reader.GetChildren())
			{
				// Only the first matching grandchild is read, after which the method returns.
				// Items with either of two names set the raw XML or the text value, and a later
				// item of the same name overwrites the earlier one.
				if (child.GetLocalName() != StringResources.GetString(1436076409))
					continue;

				foreach (XmlPartReader grandChild in child.GetChildren())
				{
					if (grandChild.GetLocalName() == StringResources.GetString(1436076339))
					{
						foreach (XmlPartReader item in grandChild.GetChildren())
						{
							string name = item.GetLocalName();
							if (name == StringResources.GetString(1436184357))
								entry.SetColorXml(item.GetOuterXml());
							else if (name == StringResources.GetString(1436076173))
								entry.SetColorValue(item.GetValue());
						}

						return;
					}
				}
			}
		}
	}

	private sealed class CustomXmlPartHolder
	{
		internal CustomXmlPart part;

		internal void ReadCustomXmlItem(Stream stream)
		{
			// Both callbacks parse their stream with an id reader bound to part, so whichever
			// stream is loaded supplies the Id and schemas.
			XmlPartReader.Read(stream, DocxLoader.CreateCustomXmlIdReader(part));
		}

		internal void ReadCustomXmlProps(Stream stream)
		{
			XmlPartReader.Read(stream, DocxLoader.CreateCustomXmlIdReader(part));
		}
	}

	private sealed partial class NoteReader
	{
		/// <summary>
		/// LoadNotes sets these fields before the part is read. notes remains null until filled,
		/// and LoadNotes treats null or empty as no notes.
		/// </summary>
		internal string noteTag;
		internal Dictionary<int, Note> notes;
		internal DocxLoader loader;
		internal NoteType noteType;
		internal NoteLocation location;

		internal void ReadNotePart(Stream stream)
		{
			XmlPartReader.Read(stream, ApplyNotes);
		}
	}
}
