using System;
using System.Diagnostics;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
namespace GemBox.Pdf;

/// <summary>
/// Represents a PDF page which is the documents leaf page node.
/// </summary>
public sealed partial class PdfPage : PdfPageObject, ContentSource, IPageContentProvider, IContentHost
{
	/// <summary>
	/// Entry descriptors for the page dictionary keys, built once in the static constructor.
	/// </summary>
	private static readonly PdfEntryDescriptor resourcesEntry;
	private static readonly PdfEntryDescriptor contentEntry;
	private static readonly PdfEntryDescriptor groupEntry;
	private static readonly PdfEntryDescriptor annotsEntry;
	private static readonly PdfEntryDescriptor userUnitEntry;

	private PdfContent? pageContent;
	private PdfAnnotationCollection? annotationCollection;
	private PdfAssociatedFileCollection? associatedFileCollection;

	static PdfPage()
	{
		resourcesEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105395), PdfObjectType2.Dictionary, 85, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
		contentEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153578), PdfObjectType2.Stream | PdfObjectType2.Array | PdfObjectType2.Null, 86, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		groupEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898138550), PdfObjectType2.Dictionary, 86, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
		annotsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105438), PdfObjectType2.Array, 86, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		userUnitEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105427), PdfObjectType2.Number, 87, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		// Registers the factory so dictionaries read from a file can be wrapped as PdfPage through
		// the private constructor.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfPage>(dictionary => new PdfPage(dictionary)));
	}

	private PdfPage(PdfDictionary dictionary) : base(dictionary)
	{
		// Empty.
	}

	/// <summary>
	/// A new page gets an empty dictionary and is then marked with the Page type flag; skipping
	/// Initialize leaves it untyped.
	/// </summary>
	internal static PdfPage CreateEmptyPage()
	{
		PdfPage page = new PdfPage(PdfDictionary.Create());
		page.Initialize();
		return page;
	}

	internal override void Initialize()
	{
		SetState2(PdfObjectType.Page);
	}

	internal override PdfPageObject CreateObj()
	{
		return CreateEmptyPage();
	}

	/// <summary>
	/// Any content or appearance edit in progress on the source is closed first, so the copy takes
	/// the finished state.
	/// </summary>
	internal override void CopyFrom(PdfPageObject source)
	{
		PdfPage page = (PdfPage)source;

		page.OnModify();

		base.CopyFrom(source);
		
		CopyFrom(page);
	}

	internal override PdfObjectType GetState2()
	{
		return this.GetFlagValue(true, PdfObjectType.Page);
	}

	internal override void SetState2(PdfObjectType value)
	{
		this.SetFlagValue(value, true, PdfObjectType.Page);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfDictionary? Resources2 { set => DictionaryAccessor.SetEntry(resourcesEntry, value?.GetWritable(false)); }

	internal void SetContents(PdfBasicContainer? value)
	{
		DictionaryAccessor.SetEntry(contentEntry, value?.GetWritable(false));
	}

	/// <summary>
	/// Gets or sets the <see cref="PdfContent"/> object that defines the contents of this page.
	/// </summary>
	/// <value>The <see cref="PdfContent"/> object that defines the contents of this page.</value>
	public PdfContent Content
	{
		get
		{
			// Created lazily and cached; SetContent and ReleaseContent reset the cache so the next
			// access builds a new one.
			return pageContent ?? (pageContent = new PdfContent(this, null, false));
		}
	}

	/// <summary>
	/// Flushes the supplied content and writes its elements into the page; null resets the page
	/// content. The cache is dropped either way.
	/// </summary>
	internal void SetContent(PdfContent? value)
	{
		if (value != null)
		{
			value.Flush();

			PdfStreamExtensions.FlattenElements(this, value.Elements, null);
		}
		else
		{
			PdfStreamExtensions.ResetContent(this);
		}

		this.pageContent = null;
	}

	/// <summary>
	/// Releases the cache only when it holds this exact instance, so a stale PdfContent cannot
	/// clear a newer one.
	/// </summary>
	internal bool ReleaseContent(PdfContent value)
	{
		if (this.pageContent != value)
			return false;

		this.pageContent = null;

		return true;
	}

	internal GroupSettings? GetGroup()
	{
		return GroupSettings.Read((PdfDictionary?)DictionaryAccessor.GetEntry(groupEntry));
	}

	internal void SetGroup(GroupSettings? value)
	{
		// The group dictionary is made writable before storing; null removes the entry.
		DictionaryAccessor.SetEntry(groupEntry, value != null ? value.GetDictionary().GetWritable(true) : null);
	}

	/// <summary>
	/// Gets defined annotations of this page.
	/// </summary>
	/// <value>A PDF page annotations</value>
	public PdfAnnotationCollection Annotations
	{
		get => annotationCollection ?? (annotationCollection = new PdfAnnotationCollection(this, ObjectBackedArrayProperty.Create(this, annotsEntry)));
	}

	/// <summary>
	/// Gets or sets a scaling factor from one default user space unit which is 1/72 inch, ergo point.
	/// A value of <see cref="double.NaN" />, which is default value, means 1 point.
	/// </summary>
	/// <value>A size unit for this page in points.</value>
	/// <exception cref="ArgumentOutOfRangeException">
	/// Cannot set property: value cannot be less or equal to zero.
	/// </exception>
	public double UserUnit
	{
		get => ((PdfNumber?)DictionaryAccessor.GetEntry(userUnitEntry))?.Value ?? 1;
		set
		{
			// Zero and negatives are rejected. NaN passes this test because comparisons with NaN
			// are false, and it removes the entry.
			if (value <= 0)
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898105410), value, ResourceStrings.ResolveString(1898141178));

			DictionaryAccessor.SetEntry(userUnitEntry, double.IsNaN(value) ? null : PdfNumber.Create(value));
		}
	}

	/// <summary>
	/// Gets associated files of this page.
	/// </summary>
	/// <value>The associated files of this specific page.</value>
	public PdfAssociatedFileCollection AssociatedFiles { get => associatedFileCollection ?? (associatedFileCollection = new PdfAssociatedFileCollection(this)); }

	/// <summary>
	/// Gets transformation matrix to apply to rectangle coordinates returned by <see cref="PdfPage.MediaBox" />
	/// so that they are oriented according to page <see cref="PdfPage.Rotate" /> on Screen device and
	/// lie in the default position with the origin at the bottom-left side of the page with the x-axis to the right and the y-axis to the top-side of the page.
	/// </summary>
	/// <value>A transformation from which the coordinate system is used by the media box.</value>
	public PdfMatrix Transform
	{
		get
		{
			// The transform is built from the Screen box: user unit scale, then rotation, then
			// translation of the box corner to the origin.
			PdfRectangle rect = GetViewerBox(BoxKind.Screen);

			// First apply the user unit if it exists.
			PdfMatrix matrix = GetUserUnitAndPageRotationmatrix(rect);

			// If there are values, translate the page to the origin so the bottom left corner of the page will be at the origin.
			if (rect.Left != 0 || rect.Bottom != 0)
			{
				var translateMatrix = new PdfMatrix(1, 0, 0, 1, -rect.Left, -rect.Bottom);
				matrix.Append(in translateMatrix);
			}

			return matrix;
		}
	}

	PdfMatrix GetUserUnitAndPageRotationmatrix(PdfRectangle rect)
	{
		// First apply the user unit if it exists.
		double userUnit = UserUnit;
		// A unit of exactly 1 uses the identity; otherwise it scales both axes equally, for
		// example 2 gives (2,0,0,2,0,0).
		PdfMatrix matrix = (userUnit == 1) ? PdfMatrix.Identity : new PdfMatrix(userUnit, 0, 0, userUnit, 0, 0);

		// If the page has rotation, apply that too.
		int rotation = PdfMatrix.NormalizeAngle(Rotate);
		if (rotation != 0)
		{
			PdfMatrix rotationMatrix = PdfMatrix.CreateRotatedPage(rotation, rect);
			matrix.Append(in rotationMatrix);
		}

		return matrix;
	}

	/// <summary>
	/// Gets a <see cref="PdfSize"/> object that represents the size of this page on screen device
	/// with user unit size and <see cref="PdfPage.Rotate" /> taken into account.
	/// </summary>
	/// <value>A <see cref="PdfSize"/> representing the size of this page on screen device.</value>
	public PdfSize Size => GetSize(BoxKind.Screen);

	/// <summary>
	/// The box size is rotated by Rotate and scaled by UserUnit, so a rotated page reports width
	/// and height swapped.
	/// </summary>
	internal PdfSize GetSize(BoxKind boxKind)
	{
		// Get size from a particular visible box type.
		return PdfSize.ScaleRotated(GetViewerBox(boxKind).ToSize(), Rotate, UserUnit);
	}

	/// <summary>
	/// A single page adds 1 to the page counts of its parents.
	/// </summary>
	internal override int GetDepth()
	{
		return 1;
	}

	/// <summary>
	/// Converts this page to a form XObject.
	/// </summary>
	/// <param name="document">Target document.</param>
	/// <returns>The converted form.</returns>
	public PdfForm ConvertToForm(PdfDocument document)
	{
		return ConvertToForm(document, BoxKind.Screen);
	}

	void OnModify()
	{
		var document = Document;
		var page = document.GetEditedPage();
		// Closes an edit only when this page is the one being edited, and an appearance edit only
		// when its annotation is on this page.
		if (this == page)
			page.Content.EndEdit(false, false);
		PdfAppearance? appearance = document.GetEditedAppearance();
		if (appearance != null && appearance.GetAnnotation().Page == this)
			appearance.EndEdit(false);
	}

	/// <summary>
	/// Gets a value that computes the page index from collections and the page that it's contained in or returns -1 if the page is not in any of them.
	/// </summary>
	/// <returns>The page index or -1 if the page is not in any of the collections.</returns>
	internal int GetIndex()
	{
		// Returns -1 when the page has no document or is not in its page list.
		return (Document?.Pages.IndexOf(this) ?? -1);
	}

	/// <summary>
	/// Gets a value that computes the displayed page number from collections and the page that it's contained in.
	/// This value takes in account page label and page index else displayed number depends only on page index in collections.
	/// </summary>
	/// <returns>The displayed page number.</returns>
	internal string? GetLabel()
	{
		string? displayedPageNumber = Document?.GetPageLabels().GetLabel(PdfInteger.Create(GetIndex()));

		// If there is no page label, use its index in the list of pages with start page number at one.
		if (displayedPageNumber == null)
			displayedPageNumber = (GetIndex() + 1).ToString();

		return displayedPageNumber;
	}

	PdfCatalog IPageContentProvider.GetContentStream()
	{
		return Resources;
	}

	PdfBasicContainer ContentSource.GetContainer()
	{
		return GetContents();
	}

	void ContentSource.SetContainer(PdfBasicContainer value)
	{
		SetContents(value);
	}

	bool ContentSource.IsForm()
	{
		return false;
	}

	bool ContentSource.IsLocked()
	{
		return true;
	}

	bool ContentSource.IsVisible()
	{
		return DictionaryAccessor.GetEntry(PdfPageObject.resourcesKey) == null;
	}

	bool ContentSource.IsCompressed()
	{
		return true;
	}

	PdfDocument ContentSource.GetDocument()
	{
		return Document;
	}

	ContentFlags ContentSource.GetFlags()
	{
		return ContentFlags.Implicit;
	}

	PdfPage ContentSource.GetPage()
	{
		return this;
	}

	PdfFormContent? ContentSource.GetFormContent()
	{
		return null;
	}

	PdfObjectWrapper? ContentSource.GetResources()
	{
		return null;
	}

	void ContentSource.SetContents(PdfCatalog value)
	{
		Resources = value;
	}

	internal PdfMatrix GetTransformMatrix()
	{
		return GetUserUnitAndPageRotationmatrix(GetViewerBox(BoxKind.Screen));
	}

	PdfMatrix IContentHost.Transform => GetTransformMatrix();

	PdfRectangle IContentHost.GetScreenBox() => GetScreenBox();

	PdfRectangle IContentHost.GetPrintBox(BoxKind kind) => GetPrintBox(kind);
	
	PdfContent IContentHost.CreateContent(TextAppearance appearance, PdfCatalog? resources)
	{
		// The default appearance with no extra resources reuses the cached page Content; every
		// other case creates a new PdfContent.
		if (ReferenceEquals(appearance, TextAppearance.Default))
		{
			if (resources == null)
				return Content;
			return new PdfContent(new CombinedPageSource(this, resources, false), null, false);
		}
		
		if (resources == null)
			return new PdfContent(this, appearance, false);
		return new PdfContent(new CombinedPageSource(this, resources, false), appearance, false);
	}
	
	PdfCatalog IContentHost.GetContentStream()
	{
		return Resources;
	}

	/// <summary>
	/// Clones indirect objects for page copying, recording each mapping so shared objects are
	/// copied once and cycles end.
	/// </summary>
	internal readonly struct PageCloner : IIndexMapper
	{
		private readonly PdfDocumentCopier context;

		internal PageCloner(PdfDocumentCopier context)
		{
			this.context = context;
		}

		internal PdfBasicContainer CloneContainer(PdfBasicContainer container)
		{
			// An indirect container is cloned through its indirect object so the shared mapping is
			// used.
			if (container.HasIndirect())
				return (PdfBasicContainer)CloneIndirect(container.GetIndirect()).Value;

			return container.Clone(CloneIndirect);
		}

		PdfIndirectObject CloneIndirect(PdfIndirectObject value)
		{
			return context.FindMapping(value) ?? CreateClone(value);
		}

		PdfIndirectObject CreateClone(PdfIndirectObject value)
		{
			PdfIndirectObject newValue = new PdfIndirectObject();
			// The mapping is added before the contents are cloned, so a reference back to this
			// object resolves to the new object.
			context.AddMapping(value, newValue);
			// Page dictionaries are not deep-cloned here; they get a null placeholder that
			// InsertClone can fill with the new page dictionary.
			if (value.Value is not PdfDictionary dictionary || dictionary.TryGetFlagValue(false, false, PdfObjectType.Page).GetValueOrDefault() != PdfObjectType.Page)
				newValue.CloneInto(value, CloneIndirect);
			else
				newValue.Value = PdfBasicObject.Null;
			return newValue;
		}

		int IIndexMapper.MapColorIndex(int value) => context.ComputeSeed(value);
	}
}
