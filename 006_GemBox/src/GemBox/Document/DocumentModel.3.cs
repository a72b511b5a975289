using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using GemBox.Document.Hyphenation;
using GemBox.Document.MailMerging;
using GemBox.Document.StyleImplementation;
using GemBox.Drawing;
using GemBox.Drawing.Text.Formatting;

namespace GemBox.Document
{
	/// <summary>
	/// Root of the element tree. Sections are its only content collection; comments are kept in a
	/// separate collection that does not appear in Content.
	/// </summary>
	public sealed class DocumentModel : Element, IContentElement, IDocumentOwner, IDrawingFormattable
	{
		#region Fields

		/// <summary>
		/// Static, so the dictionaries are shared by every document in the process and created on
		/// first access.
		/// </summary>
		private static HyphenationDictionaryCollection hyphenationDictionaries;

		/// <summary>
		/// Every new document and every copy starts these counters at 101, 51 and 23; they are not
		/// taken from the source document.
		/// </summary>
		internal int idCounterA;
		internal int idCounterB;
		internal int idCounterC;

		private readonly SectionCollection sections;
		private readonly BookmarkCollection bookmarks;
		private readonly CommentCollection comments;
		private readonly StyleCollection styles;
		private readonly StyleDefaultsFactory formatting;
		private FormatHolder defaultCharacterFormat;
		private ParagraphStyleKey defaultParagraphFormat;
		private ViewOptions viewOptions;
		private HyphenationOptions hyphenationOptions;
		private GemBox.Document.Tracking.RevisionOptions revisionOptions;
		private WriteProtection protectionForForms;
		private DocumentProtection documentProtection;
		private DocumentSettings documentSettings;
		private readonly DocumentProperties documentProperties;
		private MailMerge mailMerge;
		internal ElementCache elementCache;
		private VariablesDictionary variables;
		private MailMergeCache mailMergeCache;
		private GemBox.Document.Tracking.RevisionCollection revisions;
		private object rawData;
		private ImportMapping importMapping;
		internal ListItemCollector listItemCollector;
		internal IDictionary<string, IEnumerable<string>> namespaceValues;
		private FontInfoCollection embeddedFonts;
		private GemBox.Document.Vba.VbaProject vbaProject;
		private string filePath;
		private LayoutContext layoutContext;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentModel"/> class.
		/// </summary>
		public DocumentModel() : this(null)
		{
		}

		/// <summary>
		/// A null copy builds a fresh document. Otherwise options, protection, settings, raw data,
		/// custom XML parts, properties, variables and the VBA project come from the copy.
		/// Sections, styles, bookmarks and comments always start empty here.
		/// </summary>
		private DocumentModel(DocumentModel copy)
		{
			this.idCounterA = 101;
			this.idCounterB = 51;
			this.idCounterC = 23;
			this.bookmarks = new BookmarkCollection();
			this.elementCache = new ElementCache();
			this.layoutContext = new LayoutContext();
			this.viewOptions = copy == null ? new ViewOptions() : copy.ViewOptions.Clone();
			this.hyphenationOptions = copy == null ? new HyphenationOptions() : copy.HyphenationOptions.Clone();
			// Revision options are never taken from the copy.
			this.revisionOptions = new GemBox.Document.Tracking.RevisionOptions();
			this.protectionForForms = copy == null ? new WriteProtection() : copy.WriteProtection.Clone();
			// Left null when the source has none, so the lazy getters create them later and
			// HasProtection and HasSettings stay false until then.
			this.documentProtection = copy?.documentProtection?.Clone();
			this.documentSettings = copy?.documentSettings?.Clone();
			this.formatting = new StyleDefaultsFactory(this);
			// A copy gets no default formats here. Only a fresh document gets 11 pt in the default
			// font family, and paragraphs with space after of 10 and 1.15 multiple line spacing.
			var defaultCharacterFormat = copy == null ? new FormatHolder() : null;
			if (defaultCharacterFormat != null)
			{
				defaultCharacterFormat.SetFontFamily(new FontsData(FontSettings.GetDefaultFontFamilyName(null)));
				defaultCharacterFormat.SetSize(11);
				defaultCharacterFormat.SetOwner(this);
			}
			this.defaultCharacterFormat = defaultCharacterFormat;
			var defaultParagraphFormat = copy == null ? new ParagraphStyleKey() : null;
			if (defaultParagraphFormat != null)
			{
				defaultParagraphFormat.SetOwner(this);
				defaultParagraphFormat.SetSpaceAfter(10);
				defaultParagraphFormat.SetLineSpacing(1.15);
				defaultParagraphFormat.SetLineSpacingRule(LineSpacingRule.Multiple);
			}
			this.defaultParagraphFormat = defaultParagraphFormat;
			this.sections = new SectionCollection(this);
			this.styles = new StyleCollection(this);
			// Raw data and namespace values are the same object instances as the copy's, so
			// changes made to them show in both documents.
			this.SetRawData(copy?.GetRawData());
			this.namespaceValues = copy?.namespaceValues;
			this.CustomXmlParts = new CustomXmlPartCollection(copy?.CustomXmlParts);
			this.documentProperties = new DocumentProperties();
			// Variables are copied only when the source has at least one; otherwise the field
			// stays null until Variables is read.
			this.variables = copy != null && copy.HasVariables() ? new VariablesDictionary(copy.Variables) : null;
			this.comments = new CommentCollection(this);

			// Entries go into this document's own property collections, so adding or removing
			// properties later does not affect the source.
			if (copy?.documentProperties != null)
			{
				foreach (var pair in copy.documentProperties.Custom)
					this.DocumentProperties.Custom[pair.Key] = pair.Value;

				foreach (var pair in copy.documentProperties.BuiltIn)
					this.DocumentProperties.BuiltIn[pair.Key] = pair.Value;

				foreach (var pair in copy.documentProperties.Custom.LinkedSources)
					this.DocumentProperties.Custom.LinkedSources[pair.Key] = pair.Value;
			}

			// The related project is owned by this document, and it is null when the source has
			// none.
			this.SetVbaProject(copy?.vbaProject?.GetRelatedVbaProject(this));

			if (this.vbaProject != null)
				this.SetVbaProject(this.vbaProject);
		}

		internal object GetRawData() => this.rawData;

		internal void SetRawData(object value) => this.rawData = value;

		internal ImportMapping GetImportMapping() => this.importMapping;

		internal void SetImportMapping(ImportMapping value) => this.importMapping = value;

		internal string GetFileName() => this.filePath;

		internal IEnumerable<string> GetNamespaceValues(string key)
		{
			// Returns null rather than an empty sequence when there is no map or no entry for the
			// key.
			if (this.namespaceValues == null || !this.namespaceValues.TryGetValue(key, out IEnumerable<string> values))
				return null;

			return values;
		}

		internal StyleDefaultsFactory GetStyleDefaultsFactory() => this.formatting;

		#endregion

		#region Static

		/// <summary>
		/// Gets the hyphenation dictionaries.
		/// </summary>
		/// <value>The hyphenation dictionaries.</value>
		public static HyphenationDictionaryCollection HyphenationDictionaries =>
			hyphenationDictionaries ?? (hyphenationDictionaries = new HyphenationDictionaryCollection());

		#endregion

		#region Public Properties

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override ElementType ElementType => ElementType.Document;

		/// <summary>
		/// Gets the sections in document.
		/// </summary>
		public SectionCollection Sections => this.sections;

		/// <summary>
		/// Gets the bookmarks in document.
		/// </summary>
		public BookmarkCollection Bookmarks => this.bookmarks;

		/// <summary>
		/// Gets the comments in document.
		/// </summary>
		public CommentCollection Comments => this.comments;

		/// <summary>
		/// Gets the styles in document.
		/// </summary>
		/// <value>The styles.</value>
		public StyleCollection Styles => this.styles;

		/// <summary>
		/// Gets the document properties stored in document.
		/// </summary>
		/// <value>The document properties.</value>
		public DocumentProperties DocumentProperties => this.documentProperties;

		/// <summary>
		/// Gets or sets the view options for how a document is displayed on page.
		/// </summary>
		/// <value>The view options.</value>
		public ViewOptions ViewOptions
		{
			get => this.viewOptions;
			// A null value is replaced by a new default instance, so the getter never returns
			// null.
			[param: AllowNull]
			set => this.viewOptions = value ?? new ViewOptions();
		}

		/// <summary>
		/// Gets or sets the options for hyphenation.
		/// </summary>
		/// <value>The hyphenation options.</value>
		public HyphenationOptions HyphenationOptions
		{
			get => this.hyphenationOptions;
			// Null resets to default options, as with ViewOptions.
			[param: AllowNull]
			set => this.hyphenationOptions = value ?? new HyphenationOptions();
		}

		/// <summary>
		/// Gets or sets the options for revisions.
		/// </summary>
		/// <value>The revision options.</value>
		public GemBox.Document.Tracking.RevisionOptions RevisionOptions
		{
			get => this.revisionOptions;
			[param: AllowNull]
			set => this.revisionOptions = value ?? new GemBox.Document.Tracking.RevisionOptions();
		}

		/// <summary>
		/// Gets or sets the document write protection.
		/// </summary>
		/// <value>The write protection.</value>
		public WriteProtection WriteProtection
		{
			get => this.protectionForForms;
			[param: AllowNull]
			set => this.protectionForForms = value ?? new WriteProtection();
		}

		/// <summary>
		/// Gets or sets the document protection.
		/// </summary>
		/// <value>The document protection.</value>
		public DocumentProtection Protection
		{
			get
			{
				// Reading Protection creates an owned instance. HasProtection also checks
				// IsCreated, so a plain read does not count as protection.
				if (this.documentProtection == null)
				{
					var protection = new DocumentProtection();
					protection.SetOwner(this);
					this.documentProtection = protection;
				}

				return this.documentProtection;
			}
			[param: AllowNull]
			set
			{
				// Null is stored as is, and the next read creates a fresh instance.
				this.documentProtection = value;
				if (value != null)
					value.SetOwner(this);
			}
		}

		internal bool HasProtection() => this.documentProtection != null && this.documentProtection.IsCreated();

		/// <summary>
		/// Gets or sets the document settings.
		/// </summary>
		/// <value>The document settings.</value>
		public DocumentSettings Settings
		{
			get
			{
				// Unlike protection, HasSettings becomes true after any read of Settings, because
				// the getter stores what it creates.
				if (this.documentSettings == null)
				{
					var settings = new DocumentSettings();
					settings.SetOwner(this);
					this.documentSettings = settings;
				}

				return this.documentSettings;
			}
			[param: AllowNull]
			set
			{
				if (value != null)
					value.SetOwner(this);
				this.documentSettings = value;
			}
		}

		internal bool HasSettings() => !(this.documentSettings == null);

		/// <summary>
		/// Gets or sets the default text format used throughout the document.
		/// </summary>
		/// <value>The default text format.</value>
		public CharacterFormat DefaultCharacterFormat
		{
			// Each read returns a new CharacterFormat bound to this document rather than a stored
			// object.
			get => new CharacterFormat((FormatReference<FormatHolder>)this);
			[param: AllowNull]
			set
			{
				if (value is null)
				{
					// Null resets to the factory's default format instead of leaving the field
					// null.
					this.defaultCharacterFormat = this.formatting.GetDefaultCharacterFormat();
				}
				else
				{
					value.Store(this, ref this.defaultCharacterFormat);
				}
			}
		}

		/// <summary>
		/// Gets or sets the default paragraph format used throughout the document.
		/// </summary>
		/// <value>The default paragraph format.</value>
		public ParagraphFormat DefaultParagraphFormat
		{
			get => new ParagraphFormat((FormatReference<ParagraphStyleKey>)this);
			[param: AllowNull]
			set
			{
				if (value is null)
				{
					this.defaultParagraphFormat = this.formatting.GetDefaultParagraphFormat();
				}
				else
				{
					value.Store(this, ref this.defaultParagraphFormat);
				}
			}
		}

		/// <summary>
		/// Gets the mail merge.
		/// </summary>
		/// <value>The mail merge.</value>
		public MailMerge MailMerge => this.mailMerge ?? (this.mailMerge = new MailMerge(this));

		/// <summary>
		/// Gets the custom XML parts in document.
		/// </summary>
		/// <value>The custom XML parts.</value>
		public CustomXmlPartCollection CustomXmlParts { get; private set; }

		/// <summary>
		/// Gets the dictionary of user-defined variables.
		/// </summary>
		public VariablesDictionary Variables => this.variables ?? (this.variables = new VariablesDictionary());

		/// <summary>
		/// Gets the revisions.
		/// </summary>
		public GemBox.Document.Tracking.RevisionCollection Revisions => this.revisions ?? (this.revisions = new GemBox.Document.Tracking.RevisionCollection(this));

		/// <summary>
		/// Gets the embedded fonts.
		/// </summary>
		/// <value>The embedded fonts.</value>
		public FontInfoCollection EmbeddedFonts => this.embeddedFonts ?? (this.embeddedFonts = new FontInfoCollection());

		internal bool HasVariables() => this.variables != null && this.variables.Count > 0;

		internal string GetDocumentLanguage()
		{
			// The first template paragraph style overrides the document default, even when that
			// style's language is null; later styles are not examined.
			var language = this.DefaultCharacterFormat.Language;

			foreach (var style in this.Styles)
			{
				if (style.StyleType != StyleType.Paragraph || !style.IsTemplate())
					continue;

				language = ((ParagraphStyle)style).CharacterFormat.Language;

				break;
			}

			// This is a reference comparison: only the InvariantCulture instance itself counts as
			// no language.
			return (language == null || ReferenceEquals(language, System.Globalization.CultureInfo.InvariantCulture)) ? null : language.Name;
		}

		internal void SetDocumentLanguage(string language)
		{
			// Null or empty names, and names the resolver returns null for, leave the language
			// unchanged. Otherwise the culture is set on both the document default and the Normal
			// style, which GetOrAdd supplies if it is missing.
			var cultureInfo = !string.IsNullOrEmpty(language) ? CultureResolver.GetCultureInfo(language) : null;

			if (cultureInfo != null)
			{
				this.DefaultCharacterFormat.Language = cultureInfo;
				((ParagraphStyle)this.Styles.GetOrAdd(StyleTemplateType.Normal)).CharacterFormat.Language = cultureInfo;
			}
		}

		internal LayoutContext GetLayoutContext() => this.layoutContext;

		internal void SetLayoutContext(LayoutContext value) => this.layoutContext = value;

		internal MailMergeCache GetMailMergeCache() => this.mailMergeCache ?? (this.mailMergeCache = new MailMergeCache());

		/// <summary>
		/// Gets the document VBA project, which can be used to inspect VBA macros in the loaded documents.
		/// You can also use this to overwrite the existing VBA project or to create a new one before saving a document.
		/// </summary>
		/// <value>The VBA project.</value>
		public GemBox.Document.Vba.VbaProject VbaProject
		{
			get
			{
				// The first read creates an empty project named "Normal". After that vbaProject is
				// never null and is carried into copies.
				if (this.vbaProject == null)
					this.SetVbaProject(GemBox.Document.Vba.VbaProject.Create(this, "Normal"));

				return this.vbaProject;
			}
		}

		internal void SetVbaProject(GemBox.Document.Vba.VbaProject value)
		{
			if (value != null)
				value.SetOwner(this);

			this.vbaProject = value;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads a document from the specified stream, detecting its format.
		/// </summary>
		/// <param name="stream">Stream from which to load a document.</param>
		/// <returns>Loaded document.</returns>
		public static DocumentModel Load(Stream stream)
		{
			Guard.IfNull(stream, nameof(stream));

			// Format detection reads and rewinds, so a non-seekable stream is buffered into
			// memory. A seekable one is always read from its start, whatever its current position.
			if (!stream.CanSeek)
				stream = StreamAdapterFactory.ToMemoryStream(stream);
			else
				stream.Position = 0;

			LoadOptions options = LoadOptionsResolver.GuessLoadOptions(stream);
			if (options != null)
				return options.GetModel(stream, null);

			// Thrown when no load options match the content.
			throw new ArgumentException(GetText("FileFormat"), "stream");
		}

		/// <summary>
		/// Loads document from specified stream and document load options.
		/// </summary>
		/// <param name="stream">Stream from which to load document.</param>
		/// <param name="options">Object that provides additional information for loading invariant format.</param>
		/// <returns>Loaded document.</returns>
		public static DocumentModel Load(Stream stream, LoadOptions options)
		{
			Guard.IfNull(stream, nameof(stream));
			Guard.IfNull(options, nameof(options));

			// A non-seekable stream is read from its current position.
			if (stream.CanSeek)
				stream.Position = 0;

			return options.GetModel(stream, null);
		}

		/// <summary>
		/// Loads document from specified file path and guesses document load options.
		/// </summary>
		/// <param name="path">File from which to load document.</param>
		/// <returns>Loaded document.</returns>
		public static DocumentModel Load(string path) => Load(path, LoadOptions.GuessLoadOptions(path, true));

		/// <summary>
		/// Loads document from specified file path and specified document load options.
		/// </summary>
		/// <param name="path">File from which to load document.</param>
		/// <param name="options">Object that provides additional information for loading invariant format.</param>
		/// <returns>Loaded document.</returns>
		public static DocumentModel Load(string path, LoadOptions options)
		{
			Guard.IfNull(path, nameof(path));
			Guard.IfNull(options, nameof(options));

			// The stream is disposed when this block ends, so GetModel must finish reading before
			// it returns. The path is recorded only after a successful load.
			using (Stream stream = StreamAdapterFactory.OpenFile(path, options.GetFileMode()))
			{
				DocumentModel document = options.GetModel(stream, path);
				document.filePath = path;
				return document;
			}
		}

		#endregion

		#region Save

		/// <summary>
		/// Saves the document to specified stream and specified document save options.
		/// </summary>
		/// <param name="stream">Stream to which you want to save document.</param>
		/// <param name="options">Object that provides additional information for saving document.</param>
		[ComVisible(false)]
		public void Save(Stream stream, SaveOptions options)
		{
			Guard.IfNull(stream, nameof(stream));
			Guard.IfNull(options, nameof(options));

			options.Save(this, stream, null, true);

			// Rewound so the caller can read the saved content back; the stream is left open.
			if (stream.CanSeek)
				stream.Position = 0;
		}

		/// <summary>
		/// Saves the document to specified file path and specified document save options.
		/// </summary>
		/// <param name="path">File to which you want to save document.</param>
		/// <param name="options">Object that provides additional information for saving document.</param>
		[ComVisible(false)]
		public void Save(string path, SaveOptions options)
		{
			Guard.IfNull(path, nameof(path));
			Guard.IfNull(options, nameof(options));

			try
			{
				// FileMode.Create truncates an existing file. On cancellation the partial file is
				// deleted and the exception rethrown; other exceptions leave the file in place.
				using (FileStream fileStream = new FileStream(path, FileMode.Create))
				{
					options.Save(this, fileStream, path, true);
				}
			}
			catch (OperationCanceledException)
			{
				File.Delete(path);
				throw;
			}

			// Recorded only after a successful save.
			this.filePath = path;
		}

		/// <summary>
		/// Saves the document to specified file path.
		/// </summary>
		/// <param name="path">File to which you want to save document.</param>
		[ComVisible(true)]
		public void Save(string path)
		{
			Guard.IfNull(path, nameof(path));
			this.Save(path, SaveOptions.GuessSaveOptions(path));
		}

		/// <summary>
		/// Saves the document into HTML using the specified XML writer instance and HTML save options.
		/// </summary>
		/// <param name="writer">XML writer instance used for writing HTML.</param>
		/// <param name="options">Additional information used to save HTML.</param>
		[ComVisible(false)]
		public void Save(XmlWriter writer, HtmlSaveOptions options)
		{
			// Only options is checked here; writer is passed straight to options.Save.
			Guard.IfNull(options, nameof(options));
			options.Save(this, writer);
		}

		/// <summary>
		/// Saves document in specified format to HTTP output stream with correct MIME type.
		/// </summary>
		/// <param name="httpResponse">HTTP output stream to which you want to save this <c>DocumentModel</c> instance.</param>
		/// <param name="fileName">Document name to output in HTTP response.</param>
		[ComVisible(false)]
		public void Save(object httpResponse, string fileName) => this.Save(httpResponse, fileName, SaveOptions.GuessSaveOptions(fileName));

		/// <summary>
		/// Saves document in specified format to HTTP output stream with correct MIME type. Additional save options can be provided.
		/// </summary>
		/// <param name="httpResponse">HTTP output stream to which you want to save this <c>DocumentModel</c> instance.</param>
		/// <param name="fileName">Document name to output in HTTP response.</param>
		/// <param name="options">Save options that determine format in which document is converted when saved.</param>
		[ComVisible(false)]
		public void Save(object httpResponse, string fileName, SaveOptions options) =>
			HttpResponseWriter.Write(httpResponse, fileName, options, options?.ContentType, options != null ? options.CopyToMemoryStream : false, new Action<Stream, SaveOptions>(this.Save));

		#endregion

		#region Print

		/// <summary>
		/// This member is only available on WPF platform.
		/// </summary>
		[Obsolete("Printing is supported only on WPF platforms (Windows OS).", true)]
		public void Print() => this.Print(null);

		/// <summary>
		/// This member is only available on WPF platform.
		/// </summary>
		[Obsolete("Printing is supported only on WPF platforms (Windows OS).", true)]
		public void Print(string printerName) => this.Print(printerName, null);

		/// <summary>
		/// This member is only available on WPF platform.
		/// </summary>
		[Obsolete("Printing is supported only on WPF platforms (Windows OS).", true)]
		public void Print(string printerName, PrintOptions options) => throw new PlatformNotSupportedException($"{ComponentInfo.Title} cannot print on this platform. Printing is supported only on WPF platforms (Windows OS).");

		#endregion

		#region Paginator

		/// <summary>
		/// Gets the paginator for paginating through all pages in the current document using the default paginator options.
		/// </summary>
		/// <returns>The <c>DocumentModelPaginator</c> instance.</returns>
		/// <inheritdoc cref="GetPaginator(PaginatorOptions)"/>
		public DocumentModelPaginator GetPaginator() => this.GetPaginator(null, null);

		/// <summary>
		/// Gets the paginator for paginating through all pages in the current document using the specified paginator options.
		/// </summary>
		/// <param name="options">The <c>PaginatorOptions</c> instance that contains options used to paginate document.</param>
		/// <returns>The <c>DocumentModelPaginator</c> instance.</returns>
		public DocumentModelPaginator GetPaginator(PaginatorOptions options) => this.GetPaginator(options, options?.GetProgressTracker(this));

		/// <summary>
		/// Order matters. List items are collected and stored before measuring, field templates are
		/// normalized before LayoutText and updated after it, and only then is the paginator built.
		/// </summary>
		internal DocumentModelPaginator GetPaginator(PaginatorOptions options, IProgressTracker progressTracker, FormattedText formattedText = null, bool rasterizeVectorPictures = false)
		{
			if (options == null)
				options = new PaginatorOptions();

			var fontCache = new FontResolverContext(
				FontSettings.FontsBaseUri,
				this.GetNamespaceValues,
				fontKey => fontKey.GetDefaultFontFile(),
				this.ResolveFontFile);

			var textMeasurement = new PaginatorContext(
					this,
					fontCache,
					options,
					this.CreateListItems(true),
					progressTracker,
					rasterizeVectorPictures);

			var textLayout = new LayoutEngine(
				textMeasurement.GetPictures(),
				fontCache,
				textMeasurement.GetDocumentItems(),
				progressTracker,
				this.hyphenationOptions != null ? new HyphenationContext(
					this.hyphenationOptions.AutoHyphenation ? new Func<System.Globalization.CultureInfo, HyphenationDictionary>(HyphenationDictionaries.GetDictionary) : null,
					this.hyphenationOptions.MinimumWordLength,
					this.hyphenationOptions.Zone,
					this.hyphenationOptions.HyphenateCaps) : null,
				options.GetPreserveHangingPunctuation());

			if (options.UpdateFields)
				textLayout.NormalizeOriginalPageColumnTemplates(new Dictionary<FieldFormatterBase, FieldCode>());

			// The formattedText substitution applies only while LayoutText runs and is undone when
			// the using block ends.
			using (textLayout.CreateDocumentContentSubstitutionDisposable(formattedText, TextFormattingMode.Default))
			{
				textLayout.LayoutText();
			}

			if (options.UpdateFields)
			{
				// Each field's element is rebuilt from its normalized template and the merge-field
				// pagination, which exist only after layout.
				foreach (var pair in textLayout.GetNormalizedOriginalPageColumnTemplates())
					((Field)pair.Key.GetOriginalElement()).UpdateFieldElement(pair.Key.GetFieldElement(true, pair.Value, textLayout.GetMergeFieldPagination()));
			}

			// Tags let later code get the measurement and layout objects back by type.
			var tags = new Dictionary<Type, object>()
			{
				{ typeof(PaginatorContext), textMeasurement },
				{ typeof(LayoutEngine), textLayout }
			};

			var paginator = new DocumentModelPaginator(this, textLayout, tags);

			// The defaults 0 and int.MaxValue mean the whole document; anything else narrows it.
			// For example, PageNumber 2 with PageCount 3 gives GetRange(2, 3).
			if (options.PageNumber != 0 || options.PageCount != int.MaxValue)
				paginator = paginator.GetRange(options.PageNumber, options.PageCount);

			return paginator;
		}
		#endregion

		#region Cloning & Import implementation
		/// <inheritdoc/>
		internal override Element CreateCopy(DocumentModel document) =>
			new DocumentModel(this);

		/// <summary>
		/// <para>Creates a new object that is a deep copy of the current document instance with option to clone all descendant elements.</para>
		/// <para>If clone method is called with the argument which is <c>false</c>, cloned instance of the <c>document</c> will contain all document properties, but no elements from the <c>document</c>. You can use import method to add elements to the cloned instance.</para>
		/// </summary>
		/// <param name="cloneDescendants">The value indicating whether the descendant elements should be cloned.</param>
		/// <returns>A new object that is a copy of the model.</returns>
		public new DocumentModel Clone(bool cloneDescendants) => (DocumentModel)base.Clone(cloneDescendants);
		#endregion

		#region Content support

		/// <inheritdoc/>
		internal override void Accept(IElementVisitor visitor) =>
			visitor.Visit(this);

		/// <inheritdoc/>
		internal override IEnumerable<ElementType> GetChildElementTypes(ElementCollection collection)
		{
			// Only the sections and comments collections accept children; any other collection
			// yields none.
			if (ReferenceEquals(collection, this.sections))
				yield return ElementType.Section;
			else if (ReferenceEquals(collection, this.comments))
				yield return ElementType.Comment;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				// Comments are not part of Content, so walks over Content visit only sections.
				yield return this.sections;
			}
		}
		#endregion

		#region Import public methods
		/// <summary>
		/// Imports a new document element that is a copy of the <c>sourceElement</c>.
		/// </summary>
		/// <param name="sourceElement">The source element to import.</param>
		/// <typeparam name="T">The type of the source element.</typeparam>
		/// <returns>A new document element that is imported copy of the <c>sourceElement</c>.</returns>
		/// <inheritdoc cref="Import{T}(T, bool, bool)" />
		public T Import<T>(T sourceElement, bool importDescendants) where T : Element => base.Import(sourceElement, importDescendants, true);

		/// <summary>
		/// Imports a new document element that is a copy of the <c>sourceElement</c>.
		/// </summary>
		/// <param name="sourceElement">The source element to import.</param>
		/// <param name="importDescendants">The value indicating whether the descendant elements should be imported.</param>
		/// <param name="useDestinationStyles">The value indicating whether the destination styles should be used.</param>
		/// <typeparam name="T">The type of the source element.</typeparam>
		/// <returns>A new document element that is imported copy of the <c>sourceElement</c>.</returns>
		public T Import<T>(T sourceElement, bool importDescendants, bool useDestinationStyles) where T : Element =>
			base.Import(sourceElement, importDescendants, sourceElement == null || ReferenceEquals(sourceElement.Document, this) || ReferenceEquals(sourceElement, this) ?
				null :
				new ImportMapping(sourceElement.Document, this, useDestinationStyles));
		#endregion

		#region Help methods

		/// <summary>
		/// Goes trough all of the document content like paragraph, shape, image and adds them to collection if they are list items.
		/// </summary>
		/// <returns>Collection of <c>ListItem</c> instances.</returns>
		public IEnumerable<ListItem> CalculateListItems()
		{
			return CreateListItems(true);
		}

		/// <summary>
		/// Passing true replaces the collector stored on the document. CalculateListItems and
		/// GetPaginator both do this.
		/// </summary>
		internal ListItemCollector CreateListItems(bool storeCollector)
		{
			ListItemCollector listItemCollector = new ListItemCollector(this);
			if (storeCollector)
				this.listItemCollector = listItemCollector;
			return listItemCollector;
		}
		#endregion

		#region Format holder members
		bool IFormatProjectable<FormatHolder>.TryGetValue<U>(Func<FormatHolder, U> projection, out U value) =>
			ProjectionHelper.TryGetValue(this, projection, out value);

		FormatHolder IFormatHolder<FormatHolder>.GetFormat() => this.defaultCharacterFormat;

		/// <summary>
		/// Null falls back to the factory default, so SetFormat never stores null.
		/// </summary>
		void IFormatHolder<FormatHolder>.SetFormat(FormatHolder format) =>
			this.defaultCharacterFormat = format ?? this.formatting.GetDefaultCharacterFormat();

		FormatProvider<FormatHolder> IFormatHolder<FormatHolder>.GetFormatProvider() =>
			this.formatting.GetCharacterFormatProvider();

		bool IFormatProjectable<ParagraphStyleKey>.TryGetValue<U>(Func<ParagraphStyleKey, U> projection, out U value) =>
			ParagraphStyleResolver.TryGetValue(this, projection, out value);

		ParagraphStyleKey IFormatHolder<ParagraphStyleKey>.GetFormat() => this.defaultParagraphFormat;

		void IFormatHolder<ParagraphStyleKey>.SetFormat(ParagraphStyleKey format) =>
			this.defaultParagraphFormat = format ?? this.formatting.GetDefaultParagraphFormat();

		FormatProvider<ParagraphStyleKey> IFormatHolder<ParagraphStyleKey>.GetFormatProvider() =>
			this.formatting.GetParagraphFormatProvider();
		#endregion

		#region IDocumentOwner Members
		DocumentModel IDocumentOwner.GetDocument() => this;

		ElementCollection IDocumentOwner.GetParentCollection() => null;
		#endregion

		#region IDrawingFormattable Members

		IPaginator IDrawingFormattable.CreatePaginator() => this.GetPaginator(null, null);

		#endregion

		/// <summary>
		/// Gets the name of the file from which the document was loaded or to which it was saved.
		/// </summary>
		[Obsolete("This property is obsolete and should not be used.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string FileName
		{
			get
			{
				// Gives only the file name part of the last load or save path, or null if neither
				// used a path.
				if (this.GetFileName() == null)
					return null;

				return Path.GetFileName(this.GetFileName());
			}
		}

		private FontFileHandle ResolveFontFile(string familyName, bool bold, bool italic, int weight, FontFileHandle fallbackFont) =>
			FontSettings.GetFontFile(familyName, bold, italic, weight, (FontFile)fallbackFont, this);
	}
}
