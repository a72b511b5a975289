using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using GemBox.Drawing;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Represents PDF form.
	/// </summary>
#pragma warning disable CA1711, CA1715
	internal sealed partial class PdfForm : PdfExternalObject, IPdfContentProvider, IPdfContentResourcesProvider, IPdfContentContainer
#pragma warning restore CA1711, CA1715
	{
		#region Constructors

		/// <summary>
		/// Registers the factory that wraps a PDF dictionary as a PdfForm when such an object is
		/// read.
		/// </summary>
		static PdfForm()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfForm(dictionary)));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfForm"/> class with specified <paramref name="document"/> and <paramref name="size"/>.
		/// </summary>
		/// <param name="document">The document in which this <see cref="PdfForm"/> instance will be created.</param>
		/// <param name="size">The size of the form.</param>
		public PdfForm(PdfDocument document, PdfSize size) : this(document, PdfRectangle.Create(0, 0, size.Width, size.Height))
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfForm"/> class with specified dictionary data.
		/// </summary>
		/// <param name="dictionary">The dictionary data from which form will be created.</param>
		private PdfForm(PdfDictionary dictionary) : base(dictionary)
		{ }

		#endregion

		#region Properties (protected override)

		private protected override PdfSize ContentObjectSize => BoundingBox.Size;

		/// <summary>
		/// Maps the placement into form space: first offset the BBox origin to zero, then apply the
		/// inverse of the form matrix.
		/// </summary>
		private protected override void ContentObjectAdjustTransform(ref PdfMatrix transform)
		{
			// Translate to include the effect of BBox Left and Bottom.
			var bBox = this.BoundingBox;
			transform.Translate(-bBox.Left, -bBox.Bottom);

			var matrix = Transform;

			// A non-invertible matrix is skipped, leaving only the BBox translation applied.
			if (matrix.Invert())
				transform.Prepend(ref matrix);
		}

		private protected override void ContentObjectDraw(PdfContentGroup content, ref PdfMatrix transform)
		{
			var formGroup = content.Elements.AddGroup();
			var formContainer = formGroup.Elements.AddForm(this, PdfContentFormatData.Initial);

			// The placement transform is written onto the new container directly, without going
			// through format data.
			formContainer.transform = transform;
		}
		#endregion

		#region Methods (protected override)

		internal override void Initialize()
		{
			base.Initialize();

			Subtype = PdfObjectType.Form;
		}
		#endregion

		#region Methods (internal)

		internal override string ResourceNamePrefix => "Fm";
		#endregion

		#region SubType

		internal override PdfObjectType Subtype
		{
			get => this.GetSubtypeValue(true, false, PdfObjectType.Form);
			set => this.SetSubtypeValue(value, true, false, PdfObjectType.Form);
		}
		#endregion

		#region BoundingBox

		/// <summary>
		/// Gets or sets the <see cref="PdfForm"/> bounding box, i.e. its dimensions expressed in the form's coordinate system.
		/// </summary>
		/// <remarks>
		/// Exception will be thrown if the value is <see langword="null"/>.
		/// </remarks>
		/// <exception cref="ArgumentNullException">Occurs if set value is <see langword="null"/>.</exception>
		public PdfRectangle BoundingBox
		{
			// BBox is a required entry, so the getter expects the array to be present.
			get => this.dictionary.GetValue<PdfArray>(BBoxEntryInfo).GetOrCreateAttachedObject<PdfRectangle>();

			set => this.dictionary[BBoxEntryInfo] = (value ?? throw new ArgumentNullException(nameof(value))).Source.AsSettable(false);
		}

		/// <summary>
		/// Sets the <see cref="PdfForm"/> bounding box to the specified values.
		/// </summary>
		public void SetBoundingBox(double left, double bottom, double right, double top)
		{
			this.BoundingBox = PdfRectangle.Create(left, bottom, right, top);
		}
		#endregion

		#region Transform

		/// <summary>
		/// Gets or sets the <see cref="PdfForm"/> transformation matrix to map form meaning's onto the appearance meaning's.
		/// <para>If not set the applied value will be equal to <see cref="PdfMatrix.Identity"/>.</para>
		/// </summary>
		public PdfMatrix Transform
		{
			get => PdfMatrix.FromArray((PdfArray)this.dictionary[MatrixEntryInfo]);
			// An identity value removes the entry; the getter then builds the matrix from a
			// missing array, which the property's own summary says reads back as identity.
			set => this.dictionary[MatrixEntryInfo] = value == PdfMatrix.Identity ? null : value.ToArray();
		}
		#endregion

		#region HasInheritedResources

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool HasInheritedResources => this.dictionary[ResourcesEntryInfo] == null;
		#endregion

		#region Resources

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentResources Resources
		{
			get => ((PdfDictionary)this.dictionary[ResourcesEntryInfo])?.GetOrCreateAttachedObject<PdfContentResources>();
			set => this.dictionary[ResourcesEntryInfo] = value?.Dictionary.AsSettable(false);
		}

		/// <summary>
		/// Sets <see cref="PdfForm"/> resources from <see cref="PdfContent"/>.
		/// </summary>
		/// <param name="resourcesProvider"><see cref="PdfContent"/> from which resources will be added to form.</param>
		public void SetResources(PdfContent resourcesProvider)
		{
			// A null provider gives the form a fresh, empty resource set, so it stops inheriting
			// resources.
			this.Resources = resourcesProvider != null ? resourcesProvider.Resources : PdfContentResources.Create();
		}
		#endregion

		#region Group

		internal PdfGroupAttributes Group
		{
			get => PdfGroupAttributes.FromDictionary((PdfDictionary)this.dictionary[GroupEntryInfo]);
			set => this.dictionary[GroupEntryInfo] = value?.Dictionary.AsSettable(true);
		}
		#endregion

		#region Size

		/// <summary>
		/// Gets the display size. 
		/// </summary>
		/// <remarks>
		/// <para>
		/// The size that will be calculated is as if the <see cref="PdfForm"/> is placed in page where the origin is
		/// the bottom-left corner. If the <see cref="PdfForm"/>'s origin is negative, parts of the <see cref="PdfForm"/>
		/// can appear out of page bounds.
		/// </para>
		/// </remarks>
		public PdfSize Size
		{
			get
			{
				// The bounding box goes through the form matrix, so Size is the extent after the
				// transform, e.g. a 100x50 box rotated 90 degrees reports 50x100.
				var bBox = (PdfRect)this.BoundingBox;

				this.Transform.Transform(ref bBox);

				return new PdfSize(bBox.Width, bBox.Height);
			}
		}
		#endregion

		#region Content

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int ContentBasicVersion => this.content?.BasicVersion ?? 0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfContent content;

		/// <summary>
		/// Gets or sets the content of this <see cref="PdfForm"/>.
		/// </summary>
		/// <remarks>
		///  Returns <see langword="null"/> if <see cref="PdfForm"/> doesn't have resources or content.
		/// </remarks>
		public PdfContent Content
		{
			get
			{
				// Content is created lazily, and only when the form has its own resources; a form
				// that inherits resources returns null here.
				if (this.content == null && !this.HasInheritedResources)
					this.content = new PdfContent(this, null);

				return this.content;
			}

			// The elements are written to the stream and the cached content is dropped, so the
			// next read parses the content again from the stream.
			internal set
			{
				if (value != null)
				{
					// Pending font face changes are accepted before the elements are written.
					value.AcceptFontFaceChanges();
					PdfContentProviderHelper.WriteContentElements(this, value.Elements);
				}
				else
				{
					PdfContentProviderHelper.ClearContent(this);
				}

				this.content = null;
			}
		}

		/// <summary>
		/// Gets or creates the content of this <see cref="PdfForm"/>
		/// from the current instance or the specified content resources provider.
		/// </summary>
		/// <param name="resourcesProvider">The content resources provider.</param>
		/// <returns>The created or existing content.</returns>
		/// <remarks>
		/// <para>
		/// Returned content cannot be edited explicitly by using <see cref="PdfContent.Edit"/>,
		/// to do that use <see cref="Content"/> property instead, with optionally setting <see cref="SetResources"/> before that.
		/// </para>
		/// <para>
		/// Specified <paramref name="resourcesProvider"/> properties are not used for this form if its <see cref="Resources"/> or <see cref="Content"/> are defined.
		/// </para>
		/// </remarks>
		public PdfContent GetContent(PdfContent resourcesProvider)
		{
			IPdfContentResourcesProvider fallbackResources = resourcesProvider;
			return this.GetContent(fallbackResources ?? PdfContentResources.Create());
		}

		internal PdfContent GetContent(IPdfContentResourcesProvider resourcesProvider, bool isEditable = false)
		{
			// Only editable requests reuse the form's own Content; any other request builds a
			// read-only wrapper that falls back to the given resources.
			var content = isEditable ? this.Content : null;

			// When the form has no content of its own, which happens whenever it inherits
			// resources, the wrapper uses resourcesProvider for lookups.
			return content ?? new PdfContent(new PdfContentProvider(this, resourcesProvider, isEditable), null);
		}

		#endregion

		#region Entries

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo BBoxEntryInfo = new("BBox", PdfValueTypes.Array, 0xE2, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo MatrixEntryInfo = new("Matrix", PdfValueTypes.Array, 0xE2, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ResourcesEntryInfo = new("Resources", PdfValueTypes.Dictionary, 0xE2, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo GroupEntryInfo = new("Group", PdfValueTypes.Dictionary, 0xE3, PdfVersion.PDF_1_4, PdfValueOptions.Optional);
		#endregion

		#region IPdfContentProvider Members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentResources IPdfContentResourcesProvider.Resources => this.Resources;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfBasicContainer IPdfContentProvider.Contents
		{
			get => this.dictionary.ParentStream;
			// The stream that holds the content is the form's own dictionary stream and cannot be
			// replaced.
			set => throw new NotSupportedException();
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.IsSelfContained => true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.CanBreak => false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.HasInheritedResources => this.HasInheritedResources;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDocument IPdfContentProvider.Document => (PdfDocument)this.dictionary.Root?.AttachedObject;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentEditMode IPdfContentProvider.EditMode => PdfContentEditMode.Explicit;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPage IPdfContentProvider.AsPage => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFormContent IPdfContentProvider.AsFormContent => null;

		void IPdfContentProvider.SetResources(PdfContentResources value) => this.Resources = value;
		#endregion

		#region IPdfContentContainer Members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfRectangle IPdfContentContainer.Area => this.BoundingBox;

		PdfRectangle IPdfContentContainer.GetClip(PdfOutputDeviceType outputDevice)
		{
			// Output device is currently not used for a form

			var rectangle = this.BoundingBox;

			return rectangle;
		}

		PdfContent IPdfContentContainer.GetContent(PdfContentFormatData formatData, PdfContentResources fallbackResources)
		{
			// Compared by reference, so only the Initial instance itself counts, not an equal
			// copy.
			static bool Is(PdfContentFormatData formatData) => ReferenceEquals(formatData, PdfContentFormatData.Initial);

			if (Is(formatData))
				return fallbackResources == null ? this.Content : this.GetContent(fallbackResources);

			// Any other format data always builds a new PdfContent and never touches the cached
			// Content.
			return fallbackResources == null ? new PdfContent(this, formatData) : new PdfContent(new PdfContentProvider(this, fallbackResources, false), formatData);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfAnnotationCollection IPdfContentContainer.Annotations => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentResources IPdfContentContainer.Resources => this.Resources;
		#endregion
	}
}
