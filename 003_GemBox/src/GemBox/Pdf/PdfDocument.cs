using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using GemBox.Drawing;
using GemBox.Pagination;
using GemBox.Pagination.Extras;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.Formatting;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Functions;
using GemBox.Pdf.IO;
using GemBox.Pdf.IO.FileBuilders;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.Pdf.Portfolios;
using GemBox.Pdf.Rendering;
using GemBox.Pdf.Security;
using Size = GemBox.Drawing.Size;
using Thickness = GemBox.Drawing.Thickness;

namespace GemBox.Pdf
{
	/// <summary>
	/// Class for representation of a Portable Document Format (PDF) document.
	/// </summary>
	internal sealed class PdfDocument : PdfObject, IDisposable, IDocumentPaginatorSource, IDocumentPaginator, IDocumentPaginatorProperties
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static int idCounter;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int id = Interlocked.Increment(ref idCounter);

		/// <summary>
		/// Gets or sets a value indicating whether a PDF document's stream should be closed and its resources freed once this document is closed or disposed.
		/// </summary>
		/// <remarks>
		/// Defaults to <c>true</c>.
		/// </remarks>
		public bool CloseStream { get; set; } = true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfFormatDataCache formatCache;

		/// <summary>
		/// The dictionary is the trailer. The catalog hangs under its Root entry.
		/// </summary>
		private PdfDocument(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;

			// Attaching makes the dictionary resolve back to this document, and the parent check
			// ties every indirect descendant to it.
			this.dictionary.AttachedObject = this;
			this.dictionary.VerifyOrSetTopmostIndirectDescendantsParent(this.dictionary);

			formatCache = new PdfFormatDataCache(this);
		}

		private protected override bool IsRoot => true;

		internal override PdfBasicCollection Source => dictionary;

		internal override PdfDictionary Dictionary => dictionary;

		internal override PdfFileObjectCollection FileObjects => fileObjects;

		#region Save Options

		/// <summary>
		/// Gets or sets the options with which PDF file(s) are saved.
		/// </summary>
		/// <seealso cref="GemBox.Pdf.PdfDocument.Save()"/>
		/// <seealso cref="GemBox.Pdf.PdfDocument.Save(String)"/>
		/// <seealso cref="GemBox.Pdf.PdfDocument.Save(Stream)"/>
		/// <seealso cref="PdfSaveOptions"/>
		/// <exception cref="System.ArgumentNullException">
		///		Value to set is <c>null</c>.
		///	</exception>
		public PdfSaveOptions SaveOptions
		{
			// The clone keeps edits on this document from changing the shared default options.
			get => saveOptions ??  (saveOptions = PdfSaveOptions.Default.Clone());
			// Null is rejected so the getter's lazy default is only ever used before the first
			// set.
			set => saveOptions = value ?? throw new ArgumentNullException(nameof(value));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSaveOptions saveOptions;

		#endregion

		#region Catalog

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionary CatalogDictionary
		{
			get => (PdfDictionary) dictionary[PdfFileTrailer.RootEntryInfo];
			// This is the only setter, and it is used only during initialization.
			private set => dictionary[PdfFileTrailer.RootEntryInfo] = value;
		}

		#endregion

		#region ID

		/// <summary>
		/// Gets the unique identifier of this PDF document which is set only if input PDF file has non-empty ID.
		/// </summary>
		/// <seealso cref="GemBox.Pdf.PdfDocument.SetId(System.Guid)"/>
		public PdfDocumentIdentifier Id
		{
			// Invalid or empty ID arrays yield null, so Id stays null for files whose trailer ID
			// is missing or empty.
			get => PdfFileTrailer.ValidateIDEntry(dictionary.GetValue<PdfArray>(PdfFileTrailer.IDEntryInfo), false, dictionary)?.GetOrCreateAttachedObject<PdfDocumentIdentifier>();
			internal set => dictionary[PdfFileTrailer.IDEntryInfo] = value?.Source;
		}

		/// <summary>
		/// Sets a new value to the <see cref="GemBox.Pdf.PdfDocument.Id"/> property (in case it is currently not set), created from specified value.
		/// </summary>
		/// <param name="value">Initial unique identifier value for this PDF document.</param>
		/// <seealso cref="GemBox.Pdf.PdfDocument.Id"/>
		/// <exception cref="System.InvalidOperationException">
		/// 	This PDF document already has an identifier.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// 	Value is an empty globally unique identifier (GUID).
		/// </exception>
		/// <returns>PDF document's unique identifier.</returns>
		public PdfDocumentIdentifier SetId(Guid value)
		{
			// The ID can only be set once, because replacing it would break the key derivation of
			// encrypted files and the identity of earlier saves.
			if (Id != null)
				throw new InvalidOperationException(Messages.PdfDocumentAlreadyHasId("Modification"));

			if (value == Guid.Empty)
				throw new ArgumentException("Argument cannot be empty globally unique identifier (GUID).");

			// The new identifier is stored in the trailer dictionary, not in the catalog.
			return Id = PdfDocumentIdentifier.Create(value);
		}

		#endregion

		#region Info

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDocumentInformation info;

		/// <summary>
		/// Gets the PDF document's information dictionary.
		/// </summary>
		public PdfDocumentInformation Info => info ?? (info = new PdfDocumentInformation(PdfDictionaryProvider.Create(this, PdfFileTrailer.InfoEntryInfo)));

		#endregion

		#region Version

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo VersionEntryInfo = new PdfDictionaryEntryInfo("Version", PdfValueTypes.Name, 81, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfVersion? VersionCatalog => PdfEnum.GetEnum<PdfVersion>(CatalogDictionary[VersionEntryInfo]);

		/// <summary>
		/// The header version is built from its digits. For example, version 1.7 gives 1 * 10 + 7 =
		/// 17, which is then mapped to a PdfVersion. It is null when the document has no file.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfVersion? VersionFileHeader => fileObjects?.FileSection?.File.Header is {} header ? (PdfVersion?) PdfEnum.GetEnum<PdfVersion>(PdfInteger.Create((int) (header.MajorVersion * 10 + header.MinorVersion))) : null;

		/// <summary>
		/// Gets or sets the version of the PDF specification used by this document, in form of <see cref="PdfVersion"/> enumeration member value.
		/// </summary>
		/// <remarks>
		///	<para>
		///		Getting this property takes into account PDF document's version specified in PDF file's header, not only the one specified in document's catalog dictionary, and returns the higher of them.
		///	</para>
		///	<para>
		///		Setting this property updates the PDF document's version in its catalog dictionary, not in PDF file's header.
		///	</para>
		/// </remarks>
		public PdfVersion? Version {
			// The higher of the catalog and header versions wins. A catalog Version lower than the
			// header is therefore never reported.
			get => PdfVersionHelper.ToHigher(VersionCatalog, VersionFileHeader);
			// Setting null removes the catalog entry. The header version then decides what the
			// getter returns.
			set => CatalogDictionary[VersionEntryInfo] = value is {} version ? PdfEnum.GetName(version) : null;
		}

		/// <summary>
		/// This returns the minimum version that the catalog content requires, or null when no
		/// tracked feature needs more than the base version. A portfolio (Collection) takes
		/// precedence over optional content.
		/// </summary>
		internal PdfVersion? GetResolvedVersion()
		{
			var catalogDictionary = CatalogDictionary;
			
			if (catalogDictionary.ContainsKey(CollectionEntryInfo.Key))
				return PdfVersion.PDF_1_7;
			
			if (catalogDictionary.ContainsKey(OCPropertiesEntryInfo.Key))
				return PdfVersion.PDF_1_5;
			
			return null;
		}

		#endregion

		#region Pages

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PagesEntryInfo = new PdfDictionaryEntryInfo("Pages", PdfValueTypes.Dictionary, 81, PdfVersion.PDF_1_0, PdfValueOptions.Required | PdfValueOptions.Indirect);

		/// <summary>
		/// Gets the root node in the page tree.
		/// </summary>
		public PdfPages Pages {
			// Pages is required, so a document without a page tree throws here instead of
			// returning null.
			get => CatalogDictionary.GetValue<PdfDictionary>(PagesEntryInfo).GetOrCreateAttachedObject<PdfPages>();
			[param: AllowNull]
			internal set => CatalogDictionary[PagesEntryInfo] = value?.Dictionary;
		}

		#endregion

		#region Names

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDocumentNames names;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NamesEntryInfo = new PdfDictionaryEntryInfo("Names", PdfValueTypes.Dictionary, 81, PdfVersion.PDF_1_2, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DestsEntryInfo = new PdfDictionaryEntryInfo("Dests", PdfValueTypes.Dictionary, 81, PdfVersion.PDF_1_1, PdfValueOptions.Optional);

		/// <summary>
		/// Gets the document's name dictionary in which those PDF name tree entries that can be specified from catalog dictionary directly are stored.
		/// </summary>
		public PdfDocumentNames Names => names ??= new PdfDocumentNames(new CatalogEntryDictionaryProvider(this, NamesEntryInfo));

		/// <summary>
		/// Gets names tree in which associated file is given for every embedded file. This is a convenient shortcut property which returns <see cref="GemBox.Pdf.PdfDocument.Names"/>.<see cref="GemBox.Pdf.PdfDocumentNames.EmbeddedFiles"/>.
		/// </summary>
		public PdfEmbeddedFileSpecificationTree EmbeddedFiles => Names.EmbeddedFiles;

		internal PdfDestination GetDestination(PdfName key)
		{
			// Only the PDF 1.1 catalog Dests dictionary is consulted here. A missing dictionary or
			// key gives null.
			if (((PdfDictionary) CatalogDictionary[DestsEntryInfo]) is not {} dictionary)
				return null;

			if (!dictionary.TryGetValue(key, out var basicObject))
				return null;

			// Values may be indirect, so Direct resolves them before the array or dictionary form
			// is parsed.
			return PdfDestination.FromArrayOrDictionary(basicObject.Direct);
		}

		#endregion

		#region ViewerPreferences

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfViewerPreferences viewerPreferences;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ViewerPreferencesEntryInfo = new PdfDictionaryEntryInfo("ViewerPreferences", PdfValueTypes.Dictionary, 81, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// Gets the viewer preferences dictionary.
		/// </summary>
		public PdfViewerPreferences ViewerPreferences
		{
			get
			{
				return viewerPreferences ??= new PdfViewerPreferences(new CatalogEntryDictionaryProvider(this, ViewerPreferencesEntryInfo));
			}
		}

		#endregion

		#region PageLayout

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PageLayoutEntryInfo = new PdfDictionaryEntryInfo("PageLayout", PdfValueTypes.Name, 81, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// Gets or sets the page layout used when document is opened.
		/// </summary>
		public PdfPageLayout PageLayout {
			// A missing or unknown name maps to the enum default, and setting the default removes
			// the entry, so the two directions round-trip.
			get => PdfEnum.GetEnum<PdfPageLayout>(CatalogDictionary[PageLayoutEntryInfo]) ?? default;
			set => CatalogDictionary[PageLayoutEntryInfo] = value != default ? PdfEnum.GetName(value) : null;
		}

		#endregion

		#region PageMode

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PageModeEntryInfo = new PdfDictionaryEntryInfo("PageMode", PdfValueTypes.Name, 82, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// Gets or sets the page mode (how the document should be displayed when opened).
		/// </summary>
		public PdfPageMode PageMode {
			get => PdfEnum.GetEnum<PdfPageMode>(CatalogDictionary[PageModeEntryInfo]) ?? default;
			set => CatalogDictionary[PageModeEntryInfo] = value != default ? PdfEnum.GetName(value) : null;
		}

		#endregion

		#region Outlines

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo OutlinesEntryInfo = new PdfDictionaryEntryInfo("Outlines", PdfValueTypes.Dictionary, 82, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool HasOutlines => CatalogDictionary.ContainsKey(OutlinesEntryInfo.Key);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfOutlineCollection outlines;
        
		/// <summary>
		/// Gets the document's outline.
		/// </summary>
		public PdfOutlineCollection Outlines => outlines ??= new PdfOutlineCollection(new CatalogEntryDictionaryProvider(this, OutlinesEntryInfo));

		#endregion

		#region AcroForm

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo AcroFormEntryInfo = new("AcroForm", PdfValueTypes.Dictionary, 82, PdfVersion.PDF_1_2, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfInteractiveForm form;

		/// <summary>
		/// Gets the document's interactive form (AcroForm).
		/// </summary>
		public PdfInteractiveForm Form => form ??= new(this, new CatalogEntryDictionaryProvider(this, AcroFormEntryInfo));

		#endregion

		#region Metadata

		/// <summary>
		/// Gets the document's XML metadata.
		/// </summary>
		public override PdfXmlMetadataStream Metadata => (PdfXmlMetadataStream) ((PdfStream) CatalogDictionary[MetadataEntryInfo])?.Dictionary.AttachedObject ?? new PdfXmlMetadataStream(new CatalogEntryDictionaryProvider(this, MetadataEntryInfo));

		#endregion

		#region OCProperties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo OCPropertiesEntryInfo = new PdfDictionaryEntryInfo("OCProperties", PdfValueTypes.Dictionary, 83, PdfVersion.PDF_1_5, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfOptionalContentProperties optionalContent;

		/// <summary>
		/// The OCProperties dictionary alone does not count as optional content unless it also
		/// lists OCGs.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool HasOptionalContent => CatalogDictionary.GetValue<PdfDictionary>(OCPropertiesEntryInfo)?.ContainsKey(PdfOptionalContentProperties.OCGsEntryInfo.Key) ?? false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfOptionalContentProperties OptionalContent => optionalContent ?? (optionalContent = new PdfOptionalContentProperties(new CatalogEntryDictionaryProvider(this, OCPropertiesEntryInfo)));

		#endregion

		#region Collection

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo CollectionEntryInfo = new PdfDictionaryEntryInfo("Collection", PdfValueTypes.Dictionary, 83, PdfVersion.PDF_1_7, PdfValueOptions.Optional);

		/// <summary>
		/// Gets the document's portfolio, or <c>null</c> if the document is not a portfolio.
		/// </summary>
		/// <seealso cref="GemBox.Pdf.PdfDocument.SetPortfolio()"/>
		public PdfPortfolio Portfolio {
			get => ((PdfDictionary) CatalogDictionary[CollectionEntryInfo])?.GetOrCreateAttachedObject<PdfPortfolio>();
			// The portfolio dictionary is stored as a direct value.
			private set => CatalogDictionary[CollectionEntryInfo] = value?.Dictionary.AsSettable(false);
		}

		/// <summary>
		/// Clears the <see cref="EmbeddedFiles"/> collection, sets a new portfolio with initialized fields to the document and returns it.
		/// </summary>
		/// <seealso cref="GemBox.Pdf.PdfDocument.Portfolio"/>
		public PdfPortfolio SetPortfolio()
		{
			// The embedded files are cleared first, so the new portfolio never lists files left
			// from an earlier state.
			EmbeddedFiles.Clear();

			var value = PdfPortfolio.Create();
			// Fields are initialized before the portfolio is attached, so the catalog never holds
			// a half-initialized Collection.
			value.Fields.Initialize();
			Portfolio = value;

			return value;
		}

		#endregion

		#region Permissions

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPermissions permissions;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPermissions Permissions => permissions ??= new PdfPermissions(this);

		/// <summary>
		/// Gets or sets the author's signature. It can only be set to <c>null</c>.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// 	Value is not <c>null</c>.
		/// </exception>
		public PdfSignature AuthorSignature {
			get => Permissions.DocMPD;
			set {
				// Only removal is allowed through this setter. SetAuthorSignature is the internal
				// path for non-null values.
				if (value != null)
					throw new InvalidOperationException("The document's author signature can be set to null only (so consumer applications won't prevent the author's disallowed changes but will instead mark the author's signature as invalid if any of the disallowed changes were done after the author signed the document). To set a non-null value, use the Sign method with a PdfSigner whose AuthorPermission is not null.");

				Permissions.DocMPD = value;
			}
		}

		internal void SetAuthorSignature(PdfSignature value) => Permissions.DocMPD = value;

		#endregion

		#region DSS

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDocumentSecurityStore securityStore;

		/// <summary>
		/// Gets lookup table containing validation information for each signature in the document.
		/// </summary>
		public PdfDocumentSecurityStore SecurityStore => securityStore ??= new PdfDocumentSecurityStore(new CatalogEntryDictionaryProvider(this, DSSEntryInfo));

		// DSS - Document Security Store - Use for LTV (Long Term Validation)
		// PDF 2.0 spec.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DSSEntryInfo = new PdfDictionaryEntryInfo("DSS", PdfValueTypes.Dictionary, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional);

		#endregion

		#region Associated files

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAssociatedFileCollection associatedFiles;

		/// <summary>
		/// Gets collection of associated files.
		/// </summary>
		public PdfAssociatedFileCollection AssociatedFiles => associatedFiles ??= new PdfAssociatedFileCollection(new PdfDocument.CatalogEntryArrayProvider(this, PdfAssociatedFileCollection.AFEntryInfo));

		#endregion

		#region Language

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo LangEntryInfo = new PdfDictionaryEntryInfo("Lang", PdfValueTypes.String, 82, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string Lang {
			get => ((PdfString) CatalogDictionary[LangEntryInfo])?.ToString();
			set => CatalogDictionary[LangEntryInfo] = PdfString.CreateOrNull(value);
		}

		#endregion

		#region Extensions

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ExtensionsEntryInfo = new PdfDictionaryEntryInfo("Extensions", PdfValueTypes.Dictionary, 81, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// This returns true only when the Extensions entry changed. A higher base version replaces
		/// the level outright. An equal base version raises the level but never lowers it. A lower
		/// base version leaves the entry as it is.
		/// </summary>
		internal bool SetExtensionLevel(PdfName developerExtensionsKey, PdfVersion baseVersion, int extensionLevel)
		{
			var extensions = (PdfDictionary) CatalogDictionary[ExtensionsEntryInfo];

			if (extensions == null)
			{
				// The Extensions dictionary is created only on demand, so documents without
				// extensions get no empty entry.
				extensions = PdfDictionary.Create(1);
				CatalogDictionary[ExtensionsEntryInfo] = extensions;
			}

			if (extensions.TryGetValue(developerExtensionsKey, out var developerExtensions))
			{
				var developerExtensions2 = ((PdfDictionary) developerExtensions).GetOrCreateAttachedObject<PdfDeveloperExtensions>();
				var baseVersionComparison = baseVersion.CompareTo(developerExtensions2.BaseVersion);

				if (baseVersionComparison > 0)
				{
					developerExtensions2.BaseVersion = baseVersion;
					developerExtensions2.ExtensionLevel = extensionLevel;

					return true;
				}

				if (baseVersionComparison == 0 && extensionLevel > developerExtensions2.ExtensionLevel)
				{
					developerExtensions2.ExtensionLevel = extensionLevel;

					return true;
				}
			}
			else
			{
				extensions.Add(developerExtensionsKey, new PdfDeveloperExtensions(baseVersion, extensionLevel).Dictionary);

				return true;
			}

			return false;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionary Extensions => (PdfDictionary) CatalogDictionary[ExtensionsEntryInfo];

		#endregion

		#region Signatures

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool HasPendingSignature => form?.PendingSignatureField != null;

		#endregion

		#region Fonts

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfBasicFontFaceCollection fontFaces;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfBasicFontFaceCollection FontFaces => fontFaces ??= new PdfBasicFontFaceCollection(null);

		/// <summary>
		/// Once sealed, the collection is expected not to grow. It is null when no font was ever
		/// requested.
		/// </summary>
		internal void SealFontFaces() => fontFaces?.Seal();

		internal PdfBasicFont GetNotSubsetStandardFont(string fontName)
		{
			return GetNotSubsetFont(PdfFonts.GetStandardFontFace(fontName));
		}

		internal PdfBasicFont GetNotSubsetSystemFont(string fontName)
		{
			return GetNotSubsetFont(PdfFonts.GetSystemFontFace(fontName, StyleSimulations.None));
		}

		internal PdfBasicFont GetNotSubsetNullFont()
		{
			return GetNotSubsetFont(PdfFonts.NullFontFace);
		}

		private PdfBasicFont GetNotSubsetFont(PdfFontFace fontFace)
		{
			// A font name that cannot be resolved yields null instead of throwing.
			if (fontFace == null)
				return null;

			var font = FontFaces.GetNotSubsetFont(fontFace);
			// Fonts are shared document-wide, so their indirect dictionary is parented to the
			// trailer and not to a page.
			Dictionary.VerifyOrSetTopmostIndirectDescendantsParent(font.Dictionary.Indirect);

			return font;
		}

		#endregion

		#region Editing Page

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPage editingPage;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPage EditingPage => editingPage;

		internal void SetEditingPage(PdfPage value) => editingPage = value;

		#endregion

		#region Changing Appearance

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAppearance changingAppearance;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfAppearance ChangingAppearance => changingAppearance;

		internal void SetChangingAppearance(PdfAppearance value) => changingAppearance = value;

		#endregion

		#region File Objects Context

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFileObjectCollection fileObjects;

		/// <summary>
		/// Passing null detaches the document from its file. This requires fileObjects to be
		/// non-null at that moment, because it is dereferenced before being replaced.
		/// </summary>
		internal void SetFileObjects(PdfFileObjectCollection value)
		{
			if (value == null)
			{
				// Objects are cleared first. The file section is still reachable through
				// fileObjects until the assignment below.
				fileObjects.Clear();

				// Settings that came from the file are captured now, so that a later save keeps
				// the original header version and cross-reference type unless they were set
				// explicitly.
				if (SaveOptions.Version == null)
					SaveOptions.Version = VersionFileHeader;

				if (SaveOptions.crossReferenceType == null)
					SaveOptions.crossReferenceType = fileObjects.FileSection.CrossReferenceType;

				// A sealed encryption instance is bound to the file being detached. A clone is
				// taken so a later save can still encrypt with the same settings.
				if (SaveOptions.Encryption is PdfPasswordEncryption encryption && encryption.IsSealed)
					SaveOptions.Encryption = encryption.Clone();
			}

			fileObjects = value;
		}

		#endregion

		#region Clone Context

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfCloneContext cloneContext;

		#endregion

		#region Function Compilation Context

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFunctionCompilationContext FunctionCompilationContext;

		#endregion

		#region Embedded Font File Paths

		/// <summary>
		/// Provides a next path component that uniquely identifies an embedded font file of this PDF document.
		/// </summary>
		internal string GetNextEmbeddedFontFilePartComponent() => $"/pdfDocument{id}/font{Interlocked.Increment(ref embeddedFontFileIdCounter)}.ttf";

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int embeddedFontFileIdCounter;

		#endregion

		#region Disposed

		/// <summary>
		/// Occurs when this PDF document is closed or unloaded.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal EventHandler Disposed;

		#endregion

		#region Creation

		/// <summary>
		/// Initializes a new instance of the GemBox.Pdf.PdfDocument class.
		/// </summary>
		public PdfDocument() : this(PdfDictionary.Create())
		{
			Initialize();
		}

		/// <summary>
		/// The catalog must exist before Pages is set, because the Pages setter writes into it.
		/// </summary>
		internal override void Initialize()
		{
			InitializeCatalogDictionary();

			Pages = PdfPages.Create();
			// The media box is set on the root page-tree node, so pages added later inherit it
			// unless they set their own.
			Pages.SetMediaBox(0.0, 0.0, 595.32, 841.92);
		}

		#region Catalog Initialization

		private void InitializeCatalogDictionary()
		{
			var catalogDictionary = PdfDictionary.Create();
			catalogDictionary.SetTypeValue(PdfObjectType.Catalog, true, PdfObjectType.Catalog);

			CatalogDictionary = catalogDictionary;
		}

		#endregion

		#region Load (Stream), Load (File)

		/// <summary>
		/// Loads the existing PDF document from file specified using default load options into a new instance of GemBox.Pdf.PdfDocument class.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Path is <c>null</c>.
		///	</exception>
		/// <exception cref="System.ArgumentException">
		///		Path is a zero-length string, contains only white space, or contains one or more invalid characters (path characters can be queried with the <see cref="System.IO.Path.GetInvalidPathChars()"/> method).
		///	</exception>
		/// <exception cref="System.IO.PathTooLongException">
		///		            Specified path and/or file name exceed the system-defined maximum length 
		///				(paths less than 260 characters and file names less than 248 characters are supported).
		///	</exception>
		/// <exception cref="System.IO.DirectoryNotFoundException">
		///		            The path in <paramref name="path"/> is invalid (for example, 
		///				it is on an unmapped drive).
		///	</exception>
		/// <exception cref="System.IO.FileNotFoundException">
		///		            File in <paramref name="path"/> is not found.
		///	</exception>
		/// <exception cref="PdfException">Error occurred while loading <see cref="PdfDocument"/>.</exception>
		public static PdfDocument Load(string path) => Load(path, PdfLoadOptions.Default.Clone());

		/// <summary>
		/// Loads the existing PDF document from file specified using given load options into a new instance of GemBox.Pdf.PdfDocument class.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Path or options are <c>null</c>.
		///	</exception>
		/// <exception cref="System.ArgumentException">
		///		Path is a zero-length string, contains only white space, or
		///		contains one or more invalid characters (path characters can be queried with 
		///		the <see cref="System.IO.Path.GetInvalidPathChars()"/> method).
		///	</exception>
		/// <exception cref="System.IO.PathTooLongException">
		///		            Specified path and/or file name exceed the system-defined maximum length (
		///					paths less than 260 characters and file names less than 248 characters are supported).
		///	</exception>
		/// <exception cref="System.IO.DirectoryNotFoundException">
		///		            The path in <paramref name="path"/> is invalid (for example, 
		///				it is on an unmapped drive).
		///	</exception>
		/// <exception cref="System.IO.FileNotFoundException">
		///		            File in <paramref name="path"/> is not found.
		///	</exception>
		/// <exception cref="PdfException">Error occurred while loading <see cref="PdfDocument"/>.</exception>
		public static PdfDocument Load(string path, PdfLoadOptions options)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			if (options == null)
				throw new ArgumentNullException(nameof(options));

			// On failure, the file opened from the path is closed here, because the caller never
			// receives a document that could close it.
			var writeBuilder = PdfFileReadBuilder.Create(path, options);

			try
			{
				return Load(writeBuilder);
			}
			catch
			{
				writeBuilder.File.Close(true);

				throw;
			}
		}

		/// <summary>
		/// Loads the existing PDF document from stream specified using default load options into a new instance of GemBox.Pdf.PdfDocument class.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Stream is <c>null</c>.
		///	</exception>
		/// <exception cref="System.ArgumentException">
		///		Stream is not readable.
		///	</exception>
		/// <exception cref="PdfException">Error occurred while loading <see cref="PdfDocument"/>.</exception>
		public static PdfDocument Load(Stream stream) => Load(stream, PdfLoadOptions.Default.Clone());

		/// <summary>
		/// Loads the existing PDF document from stream specified using given load options into a new instance of GemBox.Pdf.PdfDocument class.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Stream or options are <c>null</c>.
		///	</exception>
		/// <exception cref="System.ArgumentException">
		///		Stream is not readable.
		///	</exception>
		/// <exception cref="PdfException">Error occurred while loading <see cref="PdfDocument"/>.</exception>
		public static PdfDocument Load(Stream stream, PdfLoadOptions options)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			if (options == null)
				throw new ArgumentNullException(nameof(options));

			if (!stream.CanRead)
				throw new ArgumentException("Stream is not readable", nameof(stream));

			// The caller's stream is not closed here on failure. The caller keeps ownership of it.
			return Load(PdfFileReadBuilder.Create(stream, options));
		}

		#endregion

		#region Load (Parameterless), Unload


		/// <summary>
		/// Loads all remaining objects of the PDF document from its file, so that the document can be saved even if some of its objects were not accessed before.
		/// </summary>
		/// <exception cref="PdfException">Error occurred while loading the file.</exception>
		public void Load() => fileObjects?.ReadAll();

		/// <summary>
		/// Every lazily created wrapper is dropped, so it is rebuilt from the file on next access
		/// instead of pointing at the cleared dictionary.
		/// </summary>
		private void Reset()
		{
			dictionary.Clear();

			info = null;
			viewerPreferences = null;
			outlines = null;
			form = null;
			optionalContent = null;
			securityStore = null;
			formatCache.Clear(0);
			fontFaces = null;
			editingPage = null;
			changingAppearance = null;
		}

		/// <summary>
		/// Unloads the current PDF document so that its objects are read again from its file when they are requested.
		/// </summary>
		public void Unload()
		{
			// A document created in memory has nothing to reload from, so Unload does nothing for
			// it.
			if (fileObjects != null)
			{ 
				var documents = fileObjects.FileSection.Documents;
				// The document is removed while resetting and re-added afterwards, so the section
				// never lists it in a half-cleared state.
				documents.Remove(this);

				EndCloningSessions();

				Reset();

				documents.Add(this);

				ReadFirstPagesIfFree();
			}
		}

		#endregion		

		#region Close, IDisposable Interface

		/// <summary>
		/// Closes the current PDF document stream and frees any resources (such as streams) allocated for the current PDF document.
		/// </summary>
		/// <seealso cref="GemBox.Pdf.PdfDocument.CloseStream"/>
		public void Close() => Close(CloseStream);

		/// <summary>
		/// The file is closed only from its last section, because earlier sections share the same
		/// file and stream.
		/// </summary>
		internal void Close(bool disposeStream)
		{
			var fileSection = fileObjects?.FileSection;

			if (fileSection != null)
			{
				fileSection.Documents.Remove(this);

				if (object.ReferenceEquals(fileSection, fileSection.File.LastSection))
					fileSection.File.Close(disposeStream);
			}

			EndCloningSessions();
		}

		/// <summary>
		/// Ending the clone context comes before Disposed, so handlers see no open clone session.
		/// </summary>
		private void EndCloningSessions()
		{
			cloneContext?.EndClone();

			Disposed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Closes the current PDF document stream and frees any resources (such as streams) allocated for the current PDF document.
		/// </summary>
		/// <seealso cref="GemBox.Pdf.PdfDocument.CloseStream"/>
		public void Dispose() => Close();
		
		#endregion

		#endregion

		#region Save

		#region Save (File)

		/// <summary>
		/// Saves modifications done on the current PDF document into the file from which it was read.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		///		Stream is not writable or PDF document is not associated with any PDF file.
		///	</exception>
		/// <exception cref="PdfException">Exception during saving of the file.</exception>
		[ComVisible(true)]
		public void Save()
		{
			// Save() only writes back into the file the document was read from.
			if (fileObjects == null)
				throw new InvalidOperationException("PDF document is not associated with any PDF file and therefore its changes cannot be saved. Use Save overload with parameters instead.");

			if (!fileObjects.FileSection.File.Stream.CanWrite)
				throw new InvalidOperationException("Stream is not writable");

			var file = fileObjects.FileSection.File;
			var encryptionDictionary = file.EncryptionDictionary;

			// A change of encryption cannot be written as an incremental update, so this branch
			// rewrites the whole file in place. Reference comparison is intended: only the very
			// encryption dictionary read from the file counts as unchanged, and any other object,
			// even an equal one, takes this path.
			if (!ReferenceEquals(encryptionDictionary, saveOptions.Encryption?.Dictionary))
			{ 
				// Signed documents keep their signatures only when the signed bytes stay
				// untouched, and a full rewrite would change them.
				if ((Form.SignatureFlags & PdfSignatureFlags.AppendOnly) != 0)
					throw new InvalidOperationException("PDF document contains a digital signature, therefore its encryption cannot be changed because that would invalidate the signature.");
				
				// The header position marks where PDF data begins. Truncating to it keeps any
				// bytes before the header and drops everything after it.
				var fileLength = file.Header.Position;
				var fileStream = file.Stream;

				// All objects must be read into memory before the file is detached, because the
				// stream is truncated next and lazily loaded objects could no longer be read.
				Load();
				// The stream is kept open because it is reused as the save target. Closing also
				// runs SetFileObjects-independent cleanup such as ending clone sessions.
				Close(disposeStream: false);

				// Truncate first and then position, so the full save starts at the header offset
				// and leaves no stale tail from the old, longer file.
				fileStream.SetLength(fileLength);
				fileStream.Position = fileLength;

				Save(fileStream);
			}
			else
			{
				// An encrypted file's keys are derived from the first ID element written in its
				// trailer. An incremental update must therefore keep that ID, or the earlier
				// sections could no longer be decrypted.
				if (encryptionDictionary != null)
				{ 
					var idValue = file.LastSection.TrailerCreationID;
					// A missing Id is compared as an empty hexadecimal string, so it only matches
					// a trailer whose creation ID is also empty.
					var idValue2 = PdfString.Create(PdfStringForm.Hexadecimal, Id?.CreationBytes ?? Empty<byte>.Array);

					if (!idValue.Equals(idValue2))
						throw new InvalidOperationException("PDF document ID cannot be changed when saving it to the same (incremental update) encrypted PDF file.");
				}

				// Pending page-content or appearance edits must be flushed into the objects before
				// the writer serializes them.
				CommitChanges();
				
				// Only objects changed since loading are appended after the existing file data.
				fileObjects.FileSection.CreateIncrementalWriterBuilder(this, file).Build();
			}
		}

		#endregion

		#region Save (File Path)

		/// <summary>
		/// Saves the current PDF document to a file with default options.
		/// </summary>
		/// <param name="path">File to write to.</param>
		/// <exception cref="System.ArgumentNullException">
		///		Path is <c>null</c>.
		///	</exception>
		/// <inheritdoc cref="Save(String,GemBox.Pdf.SaveOptions)"/>
		[ComVisible(false)]
		public void Save(string path) => Save(path, GemBox.Pdf.SaveOptions.FromFilePath(this, path));

		/// <summary>
		/// Saves the current PDF document to a file with specified options.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Path can't be <c>null</c>.<br />
		///		Options can't be <c>null</c>.
		///	</exception>
		/// <exception cref="System.ArgumentException">
		///		Path is a zero-length string, contains only white space, or contains one
		///		or more invalid characters (path characters can be queried with the
		///		System.IO.Path.GetInvalidPathChars() method).
		///	</exception>
		/// <exception cref="System.IO.IOException">
		///		Any I/O error occured.
		///	</exception>
		/// <exception cref="System.IO.PathTooLongException">
		///		            The specified path, file name, or both exceed the system-defined
		///				maximum length.
		///	</exception>
		[ComVisible(false)]
		public void Save(string path, SaveOptions options)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			if (options == null)
				throw new ArgumentNullException(nameof(options));

			options.Save(this, null, path);
		}

		#endregion

		#region Save (Stream)

		/// <summary>
		/// Saves the current PDF document to stream specified.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Stream is <c>null</c>.
		///	</exception>
		/// <exception cref="System.ArgumentException">
		///		Stream is not writable.
		///	</exception>
		/// <inheritdoc cref="Save(Stream,GemBox.Pdf.SaveOptions)"/>
		[ComVisible(false)]
		public void Save(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			if (!stream.CanWrite)
				throw new ArgumentException("Stream is not writable", nameof(stream));

			Save(new PdfFileStream(null, stream, true));
		}

		/// <summary>
		/// Saves the current PDF document to stream specified with specified options.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		///		Stream or options are <c>null</c>.
		///	</exception>
		/// <exception cref="PdfException">Exception when saving a PDF document to the <paramref name="stream"/>.</exception>
		[ComVisible(false)]
		public void Save(Stream stream, SaveOptions options)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			if (options == null)
				throw new ArgumentNullException(nameof(options));

			options.Save(this, stream, null);
		}
		#endregion

		#region Save

		internal void SavePdf(string path)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));

			// A late-loaded security handler must be created while the source file is still
			// readable, before a new file stream is opened at the path.
			if (fileObjects?.FileSection.File.SecurityHandler is PdfLateLoadedSecurityHandler securityHandler)
				securityHandler.CreateSecurityHandler();

			Save(PdfFileStream.Open(path, true, true));
		}

		#endregion

		#endregion

		#region Conversions

		/// <summary>
		/// Converts the PDF document to the XPS document returned.
		/// </summary>
		/// <param name="options">The XPS related save options.</param>
		/// <exception cref="System.NotSupportedException">
		///		XPS file format is supported on the Windows operating system only.
		///	</exception>
		/// <exception cref="PdfException">Exception during conversion from the <see cref="PdfDocument"/> to an XPS document.</exception>
		public XpsDocument ConvertToXpsDocument(XpsSaveOptions options)
		{
			// Pending edits are committed so the output reflects them. The function compilation
			// context stays active only for the conversion.
			CommitChanges();

			using (new PdfFunctionCompilationContext(this))
			using (var rendererContext = new WpfRendererContext(true, false, PdfOutputDeviceType.Screen))
				return new WpfXpsDocumentWriter(rendererContext).Convert(this);
		}
		
		/// <summary>
		/// Converts the page of the PDF document specified in the save options to the <see cref="System.Windows.Media.ImageSource"/> object returned.
		/// </summary>
		/// <exception cref="System.NotSupportedException">
		///		Image file format is supported on the Windows operating system only.
		///	</exception>
		/// <exception cref="PdfException">Exception during conversion from the <see cref="PdfDocument"/> to an image with the specified options.</exception>
		public ImageSource ConvertToImageSource(ImageSaveOptions options)
		{
			// Commit happens before the null check, so pending edits are flushed even when default
			// image options are used.
			CommitChanges();

			if (options == null)
				options = GemBox.Pdf.SaveOptions.Image;

			using (new PdfFunctionCompilationContext(this))
			using (var rendererContext = new WpfRendererContext(false, !options.IsTransparent(), PdfOutputDeviceType.Screen))
				return new WpfBitmapWriter(options, rendererContext).Convert(this.GetSegment(options.PageNumber, 1));
		}

		#endregion

		#region Printing

		/// <summary>
		/// Prints all pages of the PDF document on the default Windows print queue and with other default print options.
		/// </summary>
		/// <exception cref="System.NotSupportedException">
		///		Printing is supported on the Windows operating system only.
		///	</exception>
		/// <exception cref="System.InvalidOperationException">
		///		<list type="bullet">
		///			<item>
		///				<description>The operating system doesn't have any print queues.</description>
		///			</item>
		///			<item>
		///				<description>This method cannot be used in an ASP.NET web application or service (without desktop UI), please use <see cref="M:GemBox.Pdf.PdfDocument.ConvertToXpsDocument(GemBox.Pdf.XpsSaveOptions)"/> instead.</description>
		///			</item>
		///		</list>
		///	</exception>
		public void Print() => Print(null);

		/// <summary>
		/// Prints all pages of the PDF document on a Windows print queue with specified name and with other default print options.
		/// </summary>
		/// <exception cref="System.NotSupportedException">
		///		Printing is supported on the Windows operating system only.
		///	</exception>
		/// <exception cref="System.InvalidOperationException">
		///		<list type="bullet">
		///			<item>
		///				<description>The operating system doesn't have any print queues.</description>
		///			</item>
		///			<item>
		///				<description>This method cannot be used in an ASP.NET web application or service (without desktop UI), please use <see cref="M:GemBox.Pdf.PdfDocument.ConvertToXpsDocument(GemBox.Pdf.XpsSaveOptions)"/> instead.</description>
		///			</item>
		///			<item>
		///				<description>Exception during printing of the document.</description>
		///			</item>
		///		</list>
		///	</exception>
		public void Print(string printerName) => Print(printerName, null);

		/// <summary>
		/// Prints all pages of the PDF document on a Windows print queue with specified name and print options.
		/// </summary>
		/// <exception cref="System.NotSupportedException">
		///		Printing is supported on the Windows operating system only.
		///	</exception>
		/// <exception cref="System.InvalidOperationException">
		///		<list type="bullet">
		///			<item>
		///				<description>The operating system doesn't have any print queues.</description>
		///			</item>
		///			<item>
		///				<description>This method cannot be used in an ASP.NET web application or service (without desktop UI), please use <see cref="M:GemBox.Pdf.PdfDocument.ConvertToXpsDocument(GemBox.Pdf.XpsSaveOptions)"/> instead.</description>
		///			</item>
		///			<item>
		///				<description>Exception during printing of the document.</description>
		///			</item>
		///		</list>
		///	</exception>
		public void Print(string printerName, PrintOptions options)
		{
			using (new PdfFunctionCompilationContext(this))
			{
				// WPF usability is verified before any change is committed, so an unsupported
				// environment fails without side effects.
				WpfInterop.VerifyWpfUsage(true);
				CommitChanges();

				// Null options mean default print options: all pages and the default document
				// name.
				PrintWithWpf(printerName, options ?? new PrintOptions());
			}
		}

		private void PrintWithWpf(string printerName, PrintOptions options)
		{
			using (var rendererContext = new WpfRendererContext(true, false, PdfOutputDeviceType.Printer))
				new WpfPrintQueueWriter(options.PrintTicket, rendererContext, options.DocumentName).Write(this.GetSegmentFromTo(options.FromPage, options.ToPage), printerName, null);
		}

		#endregion

		#region Clone Context

		/// <summary>
		/// For cloning within one document this is a no-op. A context for a different source is
		/// ended before a new one is started.
		/// </summary>
		internal void BeginCloneIfNeeded(PdfDocument sourceDocument)
		{
			if (!ReferenceEquals(sourceDocument, this))
			{
				if (cloneContext != null && !ReferenceEquals(cloneContext.SourceDocument, sourceDocument))
					cloneContext.EndClone();

				if (cloneContext == null)
					BeginClone(sourceDocument);
			}
		}

		internal PdfCloneContext BeginClone(PdfDocument sourceDocument)
		{
			// Reusing a matching context means repeated calls share one mapping from source
			// objects to their copies.
			if (cloneContext != null && ReferenceEquals(cloneContext.SourceDocument, sourceDocument))
				return cloneContext;

			if (sourceDocument == null)
				throw new ArgumentNullException(nameof(sourceDocument));

			if (ReferenceEquals(sourceDocument, this))
				throw new ArgumentException("The source document of a clone context cannot be the same as the destination document.", nameof(sourceDocument));

			// The returned value is read from the field after the new context has started.
			new PdfCloneContext(sourceDocument, this).BeginClone();

			return cloneContext;
		}

		#endregion

		#region Clone

		/// <summary>
		/// Creates a copy of this PDF document.
		/// </summary>
		/// <returns>A copy of this PDF document.</returns>
		public PdfDocument Clone()
		{
			// Commit comes first so the copy includes any open page-content or appearance edits.
			CommitChanges();

			// The trailer is cloned into a new document that has no file objects, so the copy can
			// only be saved to a path or stream.
			return new PdfDocument(dictionary.Clone(false));
		}

		#endregion

		#region ToString

		/// <summary>
		/// Returns the string representation of the PDF document.
		/// </summary>
		/// <returns>The string representation of the PDF document.</returns>
		public override string ToString() => fileObjects?.FileSection.File.Stream.ToString() ?? base.ToString();

		#endregion

		#region Helper Methods

		#region Load

		/// <summary>
		/// Steps run in order. The builder must parse the file first, and the document must be
		/// added to the last section before anything reads through fileObjects.
		/// </summary>
		private static PdfDocument Load(PdfFileReadBuilder builder)
		{
			builder.Build();

			var document = new PdfDocument(PdfDictionary.Create());
			builder.File.LastSection.Documents.Add(document);

			var encryption = (PdfEncryption) builder.File.EncryptionDictionary?.AttachedObject;
			var readerSettings = builder.File.Reader.Settings;

			// fileObjects can still be null here, in which case the cross-reference type passes as
			// null and CreateSaveOptions falls back to its own choice.
			document.SaveOptions = builder.Options.CreateSaveOptions(document.fileObjects?.FileSection.CrossReferenceType, encryption, readerSettings.nameBuffer, readerSettings.stringBuffer);

			// Signature Contents and lock DigestValue entries are hexadecimal strings that must
			// keep their raw bytes. They are excluded from string decryption so signature
			// verification and incremental saves see them as written.
			if (encryption is { EncryptStrings: true })
			{
				// The context limits the exclusion to these two keys and, through using, to the
				// marking below.
				using var context = builder.File.Reader.SetDoNotDecryptHexadecimalStringDictionaryEntry(PdfSignature.ContentsEntryInfo.Key, PdfSignatureLock.DigestValueEntryInfo.Key);

				var permissions = document.Permissions;
				MarkSignatureAndSignatureReferences(context, permissions.DocMPD);
				MarkSignatureAndSignatureReferences(context, permissions.UR3);
				MarkSignatureAndSignatureReferences(context, permissions.UR);

				// Field signatures are marked only when AppendOnly is set. Otherwise only the
				// permission signatures above are excluded.
				if ((document.Form.SignatureFlags & PdfSignatureFlags.AppendOnly) != 0)
				{
					foreach (var field in document.Form.Fields)
						if (field.FieldType == PdfFieldType.Signature)
							MarkSignatureAndSignatureReferences(context, ((PdfSignatureField) field).Value);

				}
			}

			document.ReadFirstPagesIfFree();

			return document;
		}

		/// <summary>
		/// A null signature is ignored. Null entries in Locks are passed on as null dictionaries.
		/// </summary>
		private static void MarkSignatureAndSignatureReferences(PdfFileReader.DoNotDecryptHexadecimalStringDictionaryEntryContext context, PdfSignature signature)
		{
			if (signature != null)
			{
				context.Mark(signature.Dictionary, PdfSignature.ContentsEntryInfo.Key);

				var locks = signature.Locks;

				if (locks != null)
					foreach (var sigLock in locks)
						context.Mark(sigLock?.Dictionary, PdfSignatureLock.DigestValueEntryInfo.Key);
			}
		}

		private void ReadFirstPagesIfFree()
		{
		}

		#endregion

		#region Save

		private void Save(PdfFileStream fileStream)
		{
			// With AppendOnly set, a fresh full write would invalidate existing signatures. The
			// original file bytes are copied unchanged and the changes are then added as an
			// incremental update.
			if ((Form.SignatureFlags & PdfSignatureFlags.AppendOnly) != 0 && fileObjects != null)
			{
				var file = fileObjects.FileSection.File;

				// Same rule as in Save(): the encryption cannot change while AppendOnly signatures
				// exist.
				if (!ReferenceEquals(file.EncryptionDictionary, saveOptions.Encryption?.Dictionary))
					throw new InvalidOperationException("PDF document contains a digital signature, therefore its encryption cannot be changed because that would invalidate the signature.");

				file.Stream.CopyTo(fileStream);

				// This returns early so that no full write follows the copied bytes.
				Save();

				return;
			}

			CommitChanges();

			// A full write of every reachable object into a new file structure, with no dependency
			// on the source file's layout.
			PdfFileFullWriteBuilder.Create(this, new PdfFile(fileStream)).Build();
		}

		#endregion

		#region Commit

		internal void CommitChanges()
		{
			EditingPage?.Content.EndEdit(false);
			ChangingAppearance?.Update(false);
		}

		#endregion

		#endregion

		#region WPF printing and conversion interfaces implementation

		IDocumentPaginator IDocumentPaginatorSource.GetDocumentPaginator() => this;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IDocumentPaginatorSource IDocumentPaginator.Source => this;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IDocumentPaginator.PageCount => Pages.Count;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IDocumentPaginatorProperties IDocumentPaginator.Properties => this;

		Size IDocumentPaginator.GetPageSize(int pageNumber)
		{
			var size = Pages[pageNumber].GetSize(PdfOutputDeviceType.Screen);
			return new Size(size.Width, size.Height);
		}

		Thickness IDocumentPaginator.GetPageContentPadding(int pageNumber, object rendererContext) => Thickness.NaN;

		void IDocumentPaginator.RenderPage(int pageNumber, object targetSurface, object rendererContext)
		{
			// Other surface or context types are ignored without error.
			if (targetSurface is DrawingContext wpfDrawingContext && rendererContext is WpfRendererContext context)
				WpfRenderer.Draw(Pages[pageNumber], wpfDrawingContext, context);
		}

		IPageSetup IDocumentPaginator.GetPageSetup(int pageNumber, IPageSetup currentPageSetup)
		{
			var size = Pages[pageNumber].GetSize(PdfOutputDeviceType.Printer);

			// The current setup is reused when the size matches exactly. Otherwise orientation is
			// derived from the size, so a 842 x 595 page gives landscape.
			if (currentPageSetup == null || currentPageSetup.PageWidth != size.Width || currentPageSetup.PageHeight != size.Height)
				return new PageSetup { IsLandscapeOrientation = size.Width > size.Height, PageWidth = size.Width, PageHeight = size.Height };
			
			return currentPageSetup;
		}

		object IDocumentPaginator.GetContext(Type contextType) => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string IDocumentPaginatorProperties.Creator => Info.Creator;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string IDocumentPaginatorProperties.Producer => Info.Producer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string IDocumentPaginatorProperties.Language => Lang;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IDocumentPaginatorProperties.IsFullScreen => PageMode == PdfPageMode.FullScreen;


		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<KeyValuePair<string, string>> IDocumentPaginatorProperties.BuiltIn => throw new NotSupportedException();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<KeyValuePair<string, object>> IDocumentPaginatorProperties.Custom => throw new NotSupportedException();

		string IDocumentPaginatorProperties.GetStringProperty(string key, params string[] customKeys)
		{
			return key switch
			{
				"Creator" => this.Info.Creator,
				"Keywords" => this.Info.Keywords,
				"Subject" => this.Info.Subject,
				"Title" => this.Info.Title,
				_ => null
			};
		}

		DateTime? IDocumentPaginatorProperties.GetDateTimeProperty(string key, params string[] customKeys)
		{
			return key switch
			{
				"DateContentCreated" => this.Info.CreationDate?.UtcDateTime,
				"DateLastSaved" => this.Info.ModificationDate?.UtcDateTime,
				_ => null
			};
		}

		#endregion

		#region Catalog Entry Providers

		private sealed class CatalogEntryDictionaryProvider : PdfDictionaryProvider
		{
			private readonly PdfDocument document;

			public CatalogEntryDictionaryProvider(PdfDocument document, PdfDictionaryEntryInfo entryInfo) : base(entryInfo)
			{
				this.document = document;
			}

			protected override PdfObject Source => document;

			protected override PdfDictionary SourceDictionary => document.CatalogDictionary;

			/// <summary>
			/// Catalog entries are edited in place, because the catalog always exists once the
			/// document is initialized or loaded.
			/// </summary>
			protected override PdfDictionary GetEditableSourceDictionary() => document.CatalogDictionary;
		}

		private sealed class CatalogEntryArrayProvider : PdfArrayProvider
		{
			private readonly PdfDocument document;

			public CatalogEntryArrayProvider(PdfDocument document, PdfDictionaryEntryInfo entryInfo) : base(entryInfo)
			{
				this.document = document;
			}

			protected override PdfObject Source => document;

			protected override PdfDictionary SourceDictionary => document.CatalogDictionary;

			protected override PdfDictionary GetEditableSourceDictionary() => document.CatalogDictionary;
		}

		#endregion
	}
}
