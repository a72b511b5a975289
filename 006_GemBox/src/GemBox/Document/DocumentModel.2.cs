using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using GemBox.Document.MailMerging;
using GemBox.Document.StyleImplementation;
using GemBox.Document.Tracking;
using GemBox.Drawing;

namespace GemBox.Document {

	/// <summary>
	/// Represents a main container for a document's content.
	/// </summary>
	public sealed class DocumentModel : Element, IContentElement, IElementCollectionProvider, IElementSource,
		IFormatSource<TextStyle>, IFormatSource<ParagraphProperties>,
		ITryConverter<TextStyle>, IFormatHolder<TextStyle>,
		ITryConverter<ParagraphProperties>, IFormatHolder<ParagraphProperties> {

		int settingValue1 = 101;
		int settingValue2 = 51;
		int settingValue3 = 23;
		readonly ElementPropertyMap elementProperties = new ElementPropertyMap();
		RenderState2 renderState = new RenderState2();
		StyleCollection2 formatDefaults;
		object externalSource;
		ImportMapping importMapping;
		/// <summary>
		/// The last list map built with caching; each CalculateListItems call replaces it.
		/// </summary>
		ListItemMap listItemMap;
		Dictionary<string, IEnumerable<string>> namedValues;
		/// <summary>
		/// Set only by the path-based Load and Save.
		/// </summary>
		string filePath;
		FormulaParser contextCache;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentModel"/> class.
		/// </summary>
		public DocumentModel()
			: this((DocumentModel)null) {
		}

		/// <summary>
		/// With a non-null value this copies from that document; with null it builds a new document
		/// with built-in defaults. In both cases sections, styles, bookmarks and comments start
		/// empty. Only options, properties, custom parts, variables and the VBA project are carried
		/// over.
		/// </summary>
		DocumentModel(DocumentModel value) {
			formatDefaults = new StyleCollection2(this);

			TextStyle characterStyle;
			if (value != null) {
				// A copy leaves the default character and paragraph formats null here instead of
				// creating the 11 pt defaults.
				characterStyle = null;
			} else {
				characterStyle = new TextStyle();
				characterStyle.SetFontSet(new FontsData(ResourceStrings.GetString(-1865414398)));
				characterStyle.SetFontSize(11d);
				characterStyle.cgea(this);
			}
			defaultCharacterFormat = characterStyle;

			ParagraphProperties paragraphStyle;
			if (value != null) {
				paragraphStyle = null;
			} else {
				paragraphStyle = new ParagraphProperties();
				paragraphStyle.cgea(this);
				paragraphStyle.SetSpaceAfter(10d);
				paragraphStyle.SetLineSpacing(1.15);
				paragraphStyle.SetLineSpacingRule(LineSpacingRule.Multiple);
			}
			defaultParagraphFormat = paragraphStyle;

			viewOptions = value == null ? new ViewOptions() : value.ViewOptions.Clone();
			hyphenationOptions = value == null ? new HyphenationOptions() : value.HyphenationOptions.Clone();
			writeProtection = value == null ? new WriteProtection() : value.WriteProtection.Clone();
			// Protection and settings stay null in the copy when the source never created them, so
			// the lazy getters still decide when they appear.
			protection = value == null || value.protection == null ? null : value.protection.ckbu();
			documentSettings = value == null || value.documentSettings == null ? null : value.documentSettings.Clone();

			sections = new SectionCollection(this);
			styles = new StyleCollection(this);

			SetExternalSource(value?.GetExternalSource());

			// The dictionary is shared by reference with the source document, not copied, so later
			// changes to its entries show in both documents.
			namedValues = value != null ? value.namedValues : null;

			SetCustomXmlParts(new CustomXmlPartCollection(value?.CustomXmlParts));

			// Variables are copied only when the source has any; otherwise the field stays null
			// until the Variables getter first creates it.
			variables = value != null && value.HasVariables() ? new VariablesDictionary(value.Variables) : null;

			bookmarks = new BookmarkCollection();

			comments = new CommentCollection(this);

			// Entries are copied into this document's own property set, so later edits to the copy
			// do not touch the source's properties.
			if (value?.DocumentProperties != null) {
				foreach (KeyValuePair<string, object> variable in value.DocumentProperties.Custom)
					DocumentProperties.Custom[variable.Key] = variable.Value;
				foreach (KeyValuePair<BuiltInDocumentProperty, string> keyValuePair in value.DocumentProperties.BuiltIn)
					DocumentProperties.BuiltIn[keyValuePair.Key] = keyValuePair.Value;
				foreach (KeyValuePair<string, string> keyValuePair in value.DocumentProperties.Custom.LinkedSources)
					DocumentProperties.Custom.LinkedSources[keyValuePair.Key] = keyValuePair.Value;
			}

			// The project is cloned against this document; if the source has none, none is set.
			SetVbaProject(value != null ? value.vbaProject?.Clone(this) : null);

			if (vbaProject != null) {
				SetVbaProject(vbaProject);
			}
		}

		internal object GetExternalSource() {
			return externalSource;
		}

		internal void SetExternalSource(object value) {
			externalSource = value;
		}

		internal ImportMapping GetImportMapping() {
			return importMapping;
		}

		internal void SetImportMapping(ImportMapping value) {
			importMapping = value;
		}

		internal string GetFilePath() {
			return filePath;
		}

		void SetFilePath(string value) {
			filePath = value;
		}

		internal IEnumerable<string> GetNamedValues(string key) {
			IEnumerable<string> values;
			if (namedValues == null || !namedValues.TryGetValue(key, out values))
				return null;
			return values;
		}

		/// <summary>
		/// Gets the <see cref="GemBox.Document.ElementType"/> of this element instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType {
			get { return ElementType.Document; }
		}

		internal StyleCollection2 GetFormatDefaults() {
			return formatDefaults;
		}

		#region GetHyphenationDictionaries

		/// <summary>
		/// Gets the hyphenation dictionaries used for managing words' hyphenation.
		/// </summary>
		public static Hyphenation.HyphenationDictionaryCollection HyphenationDictionaries {
			// Created on first access and shared by every document in the process.
			get { return hyphenationDictionaries ?? (hyphenationDictionaries = new Hyphenation.HyphenationDictionaryCollection()); }
		}
		static Hyphenation.HyphenationDictionaryCollection hyphenationDictionaries;

		#endregion

		#region GetSections
		/// <summary>
		/// Gets a collection of sections.
		/// </summary>
		public SectionCollection Sections {
			get { return sections; }
		}
		readonly SectionCollection sections;

		#endregion

		#region GetBookmarks

		/// <summary>
		/// Gets a collection of bookmarks.
		/// </summary>
		public BookmarkCollection Bookmarks {
			get { return bookmarks; }
		}
		readonly BookmarkCollection bookmarks;
		#endregion

		#region GetComments

		/// <summary>
		/// Gets a collection of comments.
		/// </summary>
		public CommentCollection Comments {
			get { return comments; }
		}
		readonly CommentCollection comments;

		#endregion

		#region GetStyles

		/// <summary>
		/// Gets a collection of styles.
		/// </summary>
		public StyleCollection Styles {
			get { return styles; }
		}
		readonly StyleCollection styles;

		#endregion

		#region GetDocumentProperties

		/// <summary>
		/// Gets a collection of document properties. 
		/// </summary>
		public DocumentProperties DocumentProperties {
			get { return documentProperties; }
		}
		readonly DocumentProperties documentProperties = new DocumentProperties();
		#endregion

		#region GetViewOptions

		/// <summary>
		/// Gets or sets document layout view type and zoom.
		/// </summary>
		public ViewOptions ViewOptions {
			get { return viewOptions; }
			// A null assignment resets to a fresh default, so the getter never returns null.
			[param: AllowNull]
			set { viewOptions = value ?? new ViewOptions(); }
		}
		ViewOptions viewOptions;
		#endregion

		#region GetHyphenationOptions

		/// <summary>
		/// Gets or sets the options used by word hyphenation.
		/// </summary>
		public HyphenationOptions HyphenationOptions {
			get { return hyphenationOptions; }
			// Null resets to fresh defaults, as with ViewOptions.
			[param: AllowNull]
			set { hyphenationOptions = value ?? new HyphenationOptions(); }
		}
		HyphenationOptions hyphenationOptions;
		#endregion

		#region RevisionTracking

		/// <summary>
		/// Gets or sets the revision tracking options.
		/// </summary>
		public RevisionOptions RevisionOptions {
			get { return revisionOptions; }
			// Null resets to fresh defaults, as with ViewOptions.
			[param: AllowNull]
			set { revisionOptions = value ?? new RevisionOptions(); }
		}
		RevisionOptions revisionOptions = new RevisionOptions();
		#endregion

		#region WriteProtection

		/// <summary>
		/// Gets the document write protection settings.
		/// </summary>
		public WriteProtection WriteProtection {
			get { return writeProtection; }
			// Null resets to fresh defaults, as with ViewOptions.
			[param: AllowNull]
			set { writeProtection = value ?? new WriteProtection(); }
		}
		WriteProtection writeProtection;

		#endregion

		#region DocumentProtection

		/// <summary>
		/// Gets the document protection settings.
		/// </summary>
		public DocumentProtection Protection {
			// Created lazily and bound to this document. If the setter stores null, the next read
			// creates a fresh instance.
			get {
				DocumentProtection result = protection;
				if (result == null) {
					DocumentProtection created = new DocumentProtection();
					created.ckbq(this);
					protection = created;
					result = created;
				}
				return result;
			}
			[param: AllowNull]
			set {
				protection = value;
				if (protection != null)
					protection.ckbq(this);
			}
		}
		DocumentProtection protection;

		/// <summary>
		/// Reads the field directly, so checking does not create a protection object.
		/// </summary>
		internal bool IsProtectionEnforced() {
			return protection != null && protection.ckbt();
		}

		#endregion

		#region GetDocumentSettings

		/// <summary>
		/// Gets the document-wide settings.
		/// </summary>
		public DocumentSettings Settings {
			get {
				DocumentSettings result = documentSettings;
				if (result == null) {
					DocumentSettings created = new DocumentSettings();
					created.ckdt(this);
					documentSettings = created;
					result = created;
				}
				return result;
			}
			[param: AllowNull]
			set {
				// New settings are bound to this document before they replace the old ones. A
				// stored null is replaced by a fresh instance on the next read.
				if (value != null) {
					value.ckdt(this);
				}
				documentSettings = value;
			}
		}
		DocumentSettings documentSettings;

		/// <summary>
		/// Checks the field, so asking does not create settings through the getter.
		/// </summary>
		internal bool HasSettings() {
			return documentSettings != null;
		}

		#endregion

		#region GetDefaultCharacterFormat

		/// <summary>
		/// Gets or sets document's default <see cref="CharacterFormat"/>.
		/// </summary>
		public CharacterFormat DefaultCharacterFormat {
			// Each read returns a new wrapper over this document; changes made through it reach
			// the stored default style.
			get { return new CharacterFormat((IFormatSource<TextStyle>)this); }
			[param: AllowNull]
			set {
				// Null restores the style from the format defaults rather than storing null.
				if (value == null)
					defaultCharacterFormat = GetFormatDefaults().GetDefaultCharacterStyle();
				else
					value.cjjx((IFormatSource<TextStyle>)this, ref defaultCharacterFormat);
			}
		}
		TextStyle defaultCharacterFormat;
		#endregion

		#region GetDefaultParagraphFormat

		/// <summary>
		/// Gets or sets document's default <see cref="ParagraphFormat"/>.
		/// </summary>
		public ParagraphFormat DefaultParagraphFormat {
			get { return new ParagraphFormat((IFormatSource<ParagraphProperties>)this); }
			[param: AllowNull]
			set {
				// Null restores the style from the format defaults rather than storing null.
				if (value == null)
					defaultParagraphFormat = GetFormatDefaults().GetDefaultParagraphStyle();
				else
					value.cmby(this, ref defaultParagraphFormat);
			}
		}
		ParagraphProperties defaultParagraphFormat;

		#endregion

		#region MailMerge

		/// <summary>
		/// Gets the object that represents the mail merge functionality in the document.
		/// </summary>
		public MailMerge MailMerge {
			get { return mailMerge ?? (mailMerge = new MailMerge(this)); }
		}
		MailMerge mailMerge;

		#endregion

		#region GetCustomXmlParts

		/// <summary>
		/// Gets a collection of custom parts.
		/// </summary>
		public CustomXmlPartCollection CustomXmlParts {
			get { return customXmlParts; }
		}
		CustomXmlPartCollection customXmlParts;

		void SetCustomXmlParts(CustomXmlPartCollection customXmlParts) {
			this.customXmlParts = customXmlParts;
		}

		#endregion

		#region GetVariables

		/// <summary>
		/// Gets collection of custom variables.
		/// </summary>
		public VariablesDictionary Variables {
			get { return variables ?? (variables = new VariablesDictionary()); }
		}
		VariablesDictionary variables;

		#endregion

		#region GetRevisions

		/// <summary>
		/// Gets a collection of all tracked changes in the document.
		/// </summary>
		public RevisionCollection Revisions {
			get { return revisions ?? (revisions = new RevisionCollection(this)); }
		}
		RevisionCollection revisions;

		#endregion

		#region GetEmbeddedFonts

		/// <summary>
		/// Gets a collection of fonts that are embedded in the document.
		/// </summary>
		public FontInfoCollection EmbeddedFonts {
			get { return embeddedFonts ?? (embeddedFonts = new FontInfoCollection()); }
		}
		FontInfoCollection embeddedFonts;
		#endregion

		internal bool HasVariables() {
			return variables != null && variables.Count > 0;
		}

		/// <summary>
		/// Starts from the document's default language. The first paragraph style for which cmpd()
		/// holds overrides it. A missing or invariant culture yields null; for example en-US gives
		/// "en-US", and invariant gives null.
		/// </summary>
		internal string GetDefaultLanguageName() {
			var culture = DefaultCharacterFormat.Language;
			foreach (Style style in Styles) {
				if (style.StyleType == StyleType.Paragraph && style.cmpd()) {
					culture = ((ParagraphStyle)style).CharacterFormat.Language;
					break;
				}
			}

			return culture != null && culture != CultureInfo.InvariantCulture ? culture.Name : null;
		}

		/// <summary>
		/// Null, empty or unmapped names change nothing. Otherwise both the document default and
		/// the Normal style (added if absent) get the culture, so the two stay in agreement.
		/// </summary>
		internal void SetDefaultLanguage(string language) {
			var culture = !string.IsNullOrEmpty(language) ? LanguageMapper.crah(language) : null;
			if (culture != null) {
				DefaultCharacterFormat.Language = culture;
				((ParagraphStyle)Styles.GetOrAdd(StyleTemplateType.Normal)).CharacterFormat.Language = culture;
			}
		}

		internal RenderState2 GetRenderState() {
			return renderState;
		}

		internal void SetRenderState(RenderState2 value) {
			renderState = value;
		}

		internal FormulaParser GetContextCache() {
			// Created on first use and kept for the life of this document.
			return contextCache ?? (contextCache = new FormulaParser());
		}

		#region VbaProject

		/// <summary>
		/// Gets the document's VBA project that contains macros and forms.
		/// </summary>
		public Vba.VbaProject VbaProject {
			// Reading this property never returns null. A document without a project gains a new
			// one, attached to this document, on first read. An existing project has its data
			// ensured before it is returned.
			get {
				if (vbaProject != null) {
					vbaProject.EnsureData();
					return vbaProject;
				}

				SetVbaProject(vbaProject = Vba.VbaProject.Create(this, ResourceStrings.GetString(-1865330956)));
				return vbaProject;
			}
		}
		Vba.VbaProject vbaProject;

		/// <summary>
		/// The project is attached to this document before it is stored; null clears the project.
		/// </summary>
		internal void SetVbaProject(Vba.VbaProject value) {
			if (value != null)
				value.SetDocument(this);

			vbaProject = value;
		}

		#endregion

		#region Load
		/// <summary>
		/// Loads a document from the specified stream, detecting its format automatically.
		/// </summary>
		/// <param name="stream">Stream from which the document will be read.</param>
		/// <returns>An instance of <see cref="DocumentModel"/> representing the document's model.</returns>
		/// <exception cref="ArgumentException">Document format is not supported.</exception>
		/// <exception cref="ArgumentNullException">Argument <paramref name="stream"/> is <c>null</c>.</exception>
		public static DocumentModel Load(Stream stream) {
			// A non-seekable stream is replaced by the result of DocumentPartCopier.apll, and a
			// seekable one is rewound. Detection and loading therefore start at position 0
			// wherever the caller left the stream.
			ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
			if (!stream.CanSeek)
				stream = DocumentPartCopier.apll(stream);
			else
				stream.Position = 0L;

			var options = FormatDetector.GetLoadOptions(stream);
			// A null result means the format was not recognized.
			if (options == null)
				throw new ArgumentException(ResourceStrings.GetString(-1865330973), ResourceStrings.GetString(-1865331419));
			return options.clmy(stream, null);
		}

		/// <summary>
		/// Reads the document from the specified stream with the specified load options to create an instance of the <see cref="DocumentModel"/>.
		/// </summary>
		/// <param name="stream">Stream from which the document will be read. The stream must be readable and open.</param>
		/// <param name="options">Options to use when reading the document.</param>
		/// <returns>An instance of <see cref="DocumentModel"/> representing the document's model.</returns>
		/// <exception cref="ArgumentNullException">Argument <paramref name="stream"/> is <c>null</c>. Argument <paramref name="options"/> is <c>null</c>.</exception>
		public static DocumentModel Load(Stream stream, LoadOptions options) {
			ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
			ArgumentValidator.NotNull(options, ResourceStrings.GetString(-1865254999));
			// Unlike the overload without options, a non-seekable stream is read from its current
			// position as it is.
			if (stream.CanSeek)
				stream.Position = 0L;
			return options.clmy(stream, null);
		}

		/// <summary>
		/// Reads the document from the specified file.
		/// </summary>
		/// <param name="path">The relative or absolute path from which the document will be read.</param>
		/// <returns>An instance of <see cref="DocumentModel"/> representing the document's model.</returns>
		/// <exception cref="ArgumentNullException">Argument <paramref name="path"/> is <c>null</c>.</exception>
		public static DocumentModel Load(string path) {
			// Load options are inferred from the path before the file is opened.
			return Load(path, LoadOptions.clmx(path, true));
		}

		/// <summary>
		/// Reads the document from the specified file with the specified load options to create an instance of the <see cref="DocumentModel"/>.
		/// </summary>
		/// <param name="path">The relative or absolute path from which the document will be read.</param>
		/// <param name="options">Options to use when reading the document.</param>
		/// <returns>An instance of <see cref="DocumentModel"/> representing the document's model.</returns>
		/// <exception cref="ArgumentNullException">Argument <paramref name="path"/> is <c>null</c>. Argument <paramref name="options"/> is <c>null</c>.</exception>
		public static DocumentModel Load(string path, LoadOptions options) {
			ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
			ArgumentValidator.NotNull(options, ResourceStrings.GetString(-1865254999));
			using (Stream stream = DocumentPartCopier.aplk(path, options.__n09ca7706af91079e54fb2028())) {
				var document = options.clmy(stream, path);
				// The path is recorded only when loading succeeds; the stream is disposed either
				// way.
				document.SetFilePath(path);
				return document;
			}
		}

		#endregion

		#region Save
		/// <summary>
		/// Saves the document to the specified stream in the specified format.
		/// </summary>
		/// <param name="stream">Stream to which the document will be saved. The stream must be writeable and open.</param>
		/// <param name="options">Options to use when saving the document.</param>
		/// <exception cref="ArgumentNullException">Argument <paramref name="stream"/> is <c>null</c>. Argument <paramref name="options"/> is <c>null</c>.</exception>
		[ComVisible(false)]
		public void Save(Stream stream, SaveOptions options) {
			ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
			ArgumentValidator.NotNull(options, ResourceStrings.GetString(-1865254999));
			options.__neb75a58162185d872105b06d(this, stream, null, true);
			// The stream is rewound but left open, so a caller can read the saved bytes straight
			// back.
			if (stream.CanSeek)
				stream.Position = 0L;
		}

		/// <summary>
		/// Saves the document to the specified file, determining the file format by the specified save options.
		/// </summary>
		/// <param name="path">The file path and name to which to save the document. The path can be relative or absolute.</param>
		/// <param name="options">Options to use when saving the document.</param>
		/// <exception cref="ArgumentNullException">Argument <paramref name="path"/> is <c>null</c>. Argument <paramref name="options"/> is <c>null</c>.</exception>
		[ComVisible(false)]
		public void Save(string path, SaveOptions options) {
			ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
			ArgumentValidator.NotNull(options, ResourceStrings.GetString(-1865254999));
			// FileMode.Create truncates an existing file. Only a cancellation deletes the partly
			// written file; any other exception leaves it on disk. The path is recorded only after
			// a successful save.
			try {
				using (var stream = new FileStream(path, FileMode.Create)) {
					options.__neb75a58162185d872105b06d(this, stream, path, true);
				}
			} catch (OperationCanceledException) {
				File.Delete(path);
				throw;
			}
			SetFilePath(path);
		}
		/// <summary>
		/// Saves the document to the specified file by inferring the format from the specified filename's extension.
		/// </summary>
		/// <param name="path">The file path and name to which to save the document. The path can be relative or absolute.</param>
		/// <exception cref="ArgumentNullException">Argument <paramref name="path"/> is <c>null</c>.</exception>
		[ComVisible(true)]
		public void Save(string path) {
			ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
			Save(path, SaveOptions.FromFilePath(path));
		}
		/// <summary>
		/// Saves the document as HTML to the specified XML writer.
		/// </summary>
		/// <param name="writer">Writer to which the document will be saved.</param>
		/// <param name="options">Options to use when saving the document.</param>
		/// <exception cref="ArgumentNullException">Argument <paramref name="options"/> is <c>null</c>.</exception>
		[ComVisible(false)]
		public void Save(System.Xml.XmlWriter writer, HtmlSaveOptions options) {
			ArgumentValidator.NotNull(options, ResourceStrings.GetString(-1865254999));
			options.clbg(this, writer);
		}
		
		/// <summary>
		/// Uploads the document constructed from the <see cref="DocumentModel"/> into the HTTP response directly.
		/// </summary>
		/// <param name="httpResponse"><c>HttpResponse</c> instance into which the document will be saved.</param>
		/// <param name="fileName">The file name from which the save format is inferred.</param>
		[ComVisible(false)]
		public void Save(object httpResponse, string fileName) {
			Save(httpResponse, fileName, SaveOptions.FromFilePath(fileName));
		}
		/// <summary>
		/// Uploads the document constructed from the <see cref="DocumentModel"/> into the HTTP response directly.
		/// </summary>
		/// <param name="httpResponse"><c>HttpResponse</c> instance into which the document will be saved.</param>
		/// <param name="fileName">The file name.</param>
		/// <param name="options">Options to use when saving the document.</param>
		[ComVisible(false)]
		public void Save(object httpResponse, string fileName, SaveOptions options) {
			// With null options the content type is null and no memory copy is requested. Writing
			// goes through Save(Stream, SaveOptions).
			DocumentSaver.SaveDocument<SaveOptions>(httpResponse, fileName, options, options != null ? options.ContentType : null, options != null ? options.CopyToMemoryStream : false, new Action<Stream, SaveOptions>(Save));
		}

		#endregion

		#region Print

		/// <summary>
		/// Prints the document on the system default printer.
		/// </summary>
		[Obsolete("Printing is supported only on WPF platforms (Windows OS).", true)]
		public void Print() {
			Print((string)null);
		}

		/// <summary>
		/// Prints the document on the specified printer.
		/// </summary>
		/// <param name="printerName">The name of the printer on which to print.</param>
		[Obsolete("Printing is supported only on WPF platforms (Windows OS).", true)]
		public void Print(string printerName) {
			Print(printerName, (PrintOptions)null);
		}

		/// <summary>
		/// Prints the document using the specified printer options.
		/// </summary>
		/// <param name="printerName">The name of the printer on which to print.</param>
		/// <param name="options">Options that specify the print range, number of copies, and other printing parameters for the document.</param>
		[Obsolete("Printing is supported only on WPF platforms (Windows OS).", true)]
		public void Print(string printerName, PrintOptions options) {
			// This always throws; the overloads above are marked obsolete as errors.
			throw new PlatformNotSupportedException(string.Concat(ComponentInfo.Title, ResourceStrings.GetString(-1865331414)));
		}

		#endregion

		#region GetPaginator

		/// <summary>
		/// Creates the pagination cache that represents pages in the document.
		/// </summary>
		/// <returns>The representation of pages in the document. This object is not thread safe.</returns>
		public DocumentModelPaginator GetPaginator() {
			return GetPaginator(null);
		}

		/// <summary>
		/// Creates the pagination cache that represents pages in the document.
		/// </summary>
		/// <param name="options">Options that specify the pagination behavior.</param>
		/// <returns>The representation of pages in the document. This object is not thread safe.</returns>
		/// <remarks>
		/// <para>In case <see cref="PaginatorOptions.PageNumber"/> or <see cref="PaginatorOptions.PageCount"/>
		/// is set to value other than the default, the method returns the paginator of the corresponding range of pages.</para>
		/// </remarks>
		public DocumentModelPaginator GetPaginator(PaginatorOptions options) {
			// Without options there is no progress tracker, and advanced text formatting is off.
			return GetPaginator(options, options?.cmas(this), useAdvancedTextFormatting: options?.UseAdvancedTextFormatting ?? false);
		}

		internal DocumentLayoutBuilder CreatePaginatorLayout(PaginatorOptions options,
			IProgressTracker progressTracker, bool useAdvancedTextFormatting, bool rasterizeVectorPictures, bool isFormattingAllParagraphs, out Paginator fontBundle,
			ListItemMap listItems) {
			if (options == null)
				options = new PaginatorOptions();

			var fontSettings = options.FontSettings ?? FontSettings.ckvv;

			// The font lookup reads namedValues at call time and returns null for a missing key or
			// when no map is set.
			fontBundle = new Paginator(
				fontSettings.BaseUri,
				new Func<string, IEnumerable<string>>(styleId => {
					IEnumerable<string> items;
					if (namedValues == null || !namedValues.TryGetValue(styleId, out items))
						return null;
					return items;
				}),
				new Func<LocalizedNamedItem, IItem>(item => new FontFile(item)),
				new Func<string, bool, bool, int, IItem, IItem>((fileNameOrIdentifier, embedded, encrypted, callCount, creatorFontFile) =>
					fontSettings.ckvz(fileNameOrIdentifier, embedded, encrypted, callCount, (FontFile)creatorFontFile, this))
			);

			// When no list map is given and all paragraphs are formatted, a new map is built and
			// cached on the document. The last argument is the inverse of
			// useAdvancedTextFormatting.
			return new DocumentLayoutBuilder(this, fontBundle, options, listItems ?? (isFormattingAllParagraphs ? CreateListItemCalculator(true) : null), progressTracker, rasterizeVectorPictures, !useAdvancedTextFormatting);
		}

		internal DocumentModelPaginator GetPaginator(PaginatorOptions options,
			IProgressTracker progressTracker, FormattedText formattedText = null, bool useAdvancedTextFormatting = false, bool rasterizeVectorPictures = false) {
			if (options == null)
				options = new PaginatorOptions();

			DrawContext2 pagination;
			DocumentLayoutBuilder layoutBuilder;
			DocumentModelPaginator paginator;
			Dictionary<Type, object> services;
			Paginator fontBundle;

			{
				layoutBuilder = CreatePaginatorLayout(
					options, progressTracker, useAdvancedTextFormatting, rasterizeVectorPictures, true, out fontBundle, null);

				pagination = new DrawContext2(
					layoutBuilder.BuildDocument(),
					fontBundle,
					layoutBuilder.GetStreamHolder(),
					progressTracker,
					(hyphenationOptions != null ? new SoftHyphenator(
						hyphenationOptions.AutoHyphenation ? new Func<CultureInfo, IStringListWriter>(HyphenationDictionaries.clcr) : null,
						hyphenationOptions.cldz,
						hyphenationOptions.clea,
						hyphenationOptions.HyphenateCaps
						) : null),
					options.cmaq(),
					useAdvancedTextFormatting
				);

				// The result map must be installed before the render pass below so field results
				// are collected during it. They are written back into their fields only after
				// rendering ends.
				if (options.UpdateFields) {
					pagination.brzg(new Dictionary<FieldResult, ExtentHolder>());
				}

				using (DrawContext2.RenderScope running = WriterExtensions.CreateTextLayout(pagination, formattedText, options.RenderingMode)) {
					pagination.brzi();
				}
				if (options.UpdateFields) {
					foreach (KeyValuePair<FieldResult, ExtentHolder> updatedInvariableField in pagination.brzf())
						((Field)updatedInvariableField.Key.ajcj()).SetResultText(updatedInvariableField.Key.asuk(true, updatedInvariableField.Value, pagination.brzd()));
				}
			}

			// The paginator exposes the layout builder and draw context to its consumers, keyed by
			// type.
			services = new Dictionary<Type, object>()
			{
				{ typeof(DocumentLayoutBuilder), layoutBuilder },
				{ typeof(DrawContext2), pagination },
			};
			paginator = new DocumentModelPaginator(this, pagination, services);

			// The defaults (PageNumber 0, PageCount int.MaxValue) keep the paginator over the
			// whole document; any other value narrows it with GetRange.
			if (options.PageNumber != 0 || options.PageCount != int.MaxValue)
				paginator = paginator.GetRange(options.PageNumber, options.PageCount);

			return paginator;
		}

		/// <summary>
		/// Every call builds a fresh map; with addToCache it also replaces the cached one.
		/// </summary>
		internal ListItemMap CreateListItemCalculator(bool addToCache) {
			var listItems = new ListItemMap(this);
			if (addToCache) {
				listItemMap = listItems;
			}
			return listItems;
		}

		#endregion

		#region Clone

		/// <summary>
		/// Copies through the copy constructor, so the copy starts with empty sections, styles,
		/// bookmarks and comments.
		/// </summary>
		internal override Element CreateCopy(DocumentModel document) {
			return new DocumentModel(this);
		}

		/// <summary>
		/// Clones this <see cref="DocumentModel"/> instance.
		/// </summary>
		/// <param name="cloneDescendants">If set to <c>true</c>, the document's descendants are cloned as well.</param>
		/// <returns>Cloned <see cref="DocumentModel"/>.</returns>
		public DocumentModel Clone(bool cloneDescendants) {
			return (DocumentModel)base.Clone(cloneDescendants);
		}

		#endregion

		/// <summary>
		/// Only the sections and comments collections accept children, holding sections and
		/// comments respectively. Any other collection yields no types.
		/// </summary>
		internal override IEnumerable<ElementType> EnumerateElementTypes(ElementCollection collection) {
			if (ReferenceEquals(collection, sections))
				yield return ElementType.Section;
			else if (ReferenceEquals(collection, comments))
				yield return ElementType.Comment;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content {
			// Only sections count as content; comments are not walked here.
			get {
				yield return sections;
			}
		}
		
		#region Import

		/// <summary>
		/// Copies specified element to another location in current <see cref="DocumentModel"/> instance.
		/// </summary>
		/// <typeparam name="T">The actual type of the specified element.</typeparam>
		/// <param name="sourceElement">Original element used as a source when creating a copy.</param>
		/// <param name="importDescendants">Specifies whether the specified element descendants will be also copied.</param>
		/// <returns>Copied <see cref="Element"/>.</returns>
		public T Import<T>(T sourceElement, bool importDescendants) where T : Element {
			return base.Import(sourceElement, importDescendants, true);
		}

		/// <summary>
		/// Copies specified element to another location in current <see cref="DocumentModel"/> instance.
		/// </summary>
		/// <typeparam name="T">The actual type of the specified element.</typeparam>
		/// <param name="sourceElement">Original element used as a source when creating a copy.</param>
		/// <param name="importDescendants">Specifies whether the specified element descendants will be also copied.</param>
		/// <param name="useDestinationStyles">if set to <c>true</c> destination styles will be used if names match.</param>
		/// <returns>Copied <see cref="Element"/>.</returns>
		public T Import<T>(T sourceElement, bool importDescendants, bool useDestinationStyles) where T : Element {
			// No mapping is built when the element is null, already belongs to this document, or
			// is this document. Otherwise the mapping runs from the source document to this one.
			return base.Import(sourceElement, importDescendants, sourceElement == null || sourceElement.Document == this || sourceElement == this ? null : new ImportMapping(sourceElement.Document, this, useDestinationStyles));
		}

		static T ImportElement<T>(T sourceElement, bool importDescendants, ImportMapping overallMapping) where T : Element {
			// When the source is a whole document, it is mapped to a fresh copy of itself; other
			// elements map to their own document.
			var internalImportMapping = new ImportMapping(sourceElement.Document, sourceElement.ElementType == ElementType.Document ? (DocumentModel)sourceElement.CreateCopy(null) : sourceElement.Document, true);
			var destinationElement = (T)DocumentCopier.CloneElement(sourceElement, importDescendants, internalImportMapping);
			if (overallMapping != null) {
				// Entries are merged into the overall mapping, overwriting any key already
				// present.
				foreach (KeyValuePair<Element, Element> item in internalImportMapping.clfs())
					overallMapping.clfs()[item.Key] = item.Value;
			}
			return destinationElement;
		}

		#endregion

		#region CalculateListItems
		/// <summary>
		/// Calculates all list items in the document.
		/// </summary>
		/// <returns>Returns list items for the document.</returns>
		public IEnumerable<ListItem> CalculateListItems() {
			// Always recalculates and replaces the cached list map, so each call costs a full
			// pass.
			return CreateListItemCalculator(true);
		}
		#endregion

		#region Enumerator

		internal override void Accept(ElementVisitor visitor) {
			visitor.__n284780ed306f8c02d88f2796(this);
		}
		#endregion

		#region CharacterProperties & ParagraphProperties

		bool ITryConverter<TextStyle>.TryMap<U>(Func<TextStyle, U> func, out U value) {
			return ElementFinder.Find(this, func, out value);
		}

		TextStyle IFormatHolder<TextStyle>.GetItem() {
			return defaultCharacterFormat;
		}

		/// <summary>
		/// Null resets to the format defaults, matching the DefaultCharacterFormat setter.
		/// </summary>
		void IFormatHolder<TextStyle>.SetItem(TextStyle value) {
			defaultCharacterFormat = value ?? GetFormatDefaults().GetDefaultCharacterStyle();
		}

		StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.__nb6c0f718c0a5b18e8e5542bb() {
			return GetFormatDefaults().GetCharacterStyles();
		}

		bool ITryConverter<ParagraphProperties>.TryMap<U>(Func<ParagraphProperties, U> func, out U value) {
			return PropertyResolver.Resolve(this, func, out value);
		}

		ParagraphProperties IFormatHolder<ParagraphProperties>.GetItem() {
			return defaultParagraphFormat;
		}

		/// <summary>
		/// Null resets to the format defaults, matching the DefaultParagraphFormat setter.
		/// </summary>
		void IFormatHolder<ParagraphProperties>.SetItem(ParagraphProperties value) {
			defaultParagraphFormat = value ?? GetFormatDefaults().GetDefaultParagraphStyle();
		}

		StyleDescriptor<ParagraphProperties> IFormatHolder<ParagraphProperties>.__nb6c0f718c0a5b18e8e5542bb() {
			return GetFormatDefaults().GetParagraphStyles();
		}

		#endregion
		#region IParentElement

		DocumentModel IElementCollectionProvider.__n724c6c05fcfcda8ba1fdd15f() {
			return this;
		}

		ElementCollection IElementCollectionProvider.GetElements() {
			// The document has no single element collection; its sections come through Content.
			return null;
		}

		/// <summary>
		/// Each call paginates the whole document again with default options.
		/// </summary>
		IObjectMap IElementSource.__n14e3e501fddeefa31d6b4f2c() {
			return GetPaginator();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the file name for loaded or saved document on filesystem. This can be <c>null</c> if document's model is constructed or loaded from a stream.
		/// </summary>
		[Obsolete("This property is obsolete and should not be used.", true), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string FileName {
			// Returns only the file name, without its directory: "reports/a.docx" gives "a.docx".
			// It is null when the document was constructed or loaded from a stream.
			get {
				if (GetFilePath() == null)
					return null;
				return Path.GetFileName(GetFilePath());
			}
		}

		#endregion
	}
}
