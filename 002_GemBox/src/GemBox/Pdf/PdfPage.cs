using System;
using System.Diagnostics;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Internal;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.Internal;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents a page of <see cref="PdfDocument">PDF document</see>.
	/// </summary>
	public sealed partial class PdfPage : PdfPageObject, IContentScope, IResourceScopeOwner, IPdfPageObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyMetadata SchemaContentsValue =
			new PdfKeyMetadata(StringTable.Get(977151685), PdfObjectKind.StreamOrArray, 86, PdfVersion.PDF_1_0, PdfKeyRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyMetadata SchemaResourcesValue =
			new PdfKeyMetadata(StringTable.Get(977173303), PdfObjectKind.Dictionary, 86, PdfVersion.PDF_1_4, PdfKeyRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyMetadata SchemaAnnotationsValue =
			new PdfKeyMetadata(StringTable.Get(976878294), PdfObjectKind.Array, 86, PdfVersion.PDF_1_0, PdfKeyRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyMetadata SchemaUserUnitValue =
			new PdfKeyMetadata(StringTable.Get(976878299), PdfObjectKind.Number, 87, PdfVersion.PDF_1_0, PdfKeyRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfContent content;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAnnotationCollection annotations;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAssociatedFileCollection associatedFiles;

		static PdfPage() =>
			PdfBasicCollection.RegisterType(ObjectFactory.Create<PdfPage>(dictionary => new PdfPage(dictionary)));

		private PdfPage(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static new PdfPage Create()
		{
			var result = new PdfPage(PdfDictionary.Create());
			result.InitializeSubtypeAndDictionaryValues();
			return result;
		}

		internal override void InitializeSubtypeAndDictionaryValues()
		{
			Subtype = PdfPageSubtype.Page;
		}

		internal override PdfPageObject CreateClone()
		{
			return Create();
		}

		internal override void CloneDictionaryValues(PdfPageObject source)
		{
			var sourcePage = (PdfPage)source;

			// Any open edit of the source page's content or its annotation appearance is ended
			// first, so that the clone copies committed data.
			sourcePage.PrepareForAppearanceCreation();
			base.CloneDictionaryValues(source);
			InitializeContentsValue(sourcePage);
		}

		internal override PdfPageSubtype Subtype
		{
			get => this.GetPdfPageSubtype(assumeImplicitPage: true, implicitPageSubtype: PdfPageSubtype.Page);
			set => this.SetPdfPageSubtype(value, assumeImplicitPage: true, implicitPageSubtype: PdfPageSubtype.Page);
		}

		internal void SetContentsValue(PdfBasicContainer contents)
		{
			// The contents are cloned for this page instead of being shared with the source.
			Entries.SetValue(SchemaContentsValue, contents?.CloneForParent(false));
		}

		/// <summary>
		/// Gets the <see cref="PdfContent">PDF content</see> of this <see cref="PdfPage">PDF page</see>.
		/// </summary>
		public PdfContent Content => content ?? (content = new PdfContent(this, null, false));

		internal void InitializeContentsValue(PdfContent source)
		{
			if (source != null)
			{
				source.CommitPendingChanges();
				ContentScopeHelper.SetContents(this, source.Elements, null);
			}
			else
			{
				ContentScopeHelper.RemoveContents(this);
			}

			// The cached content wrapper is dropped so that the next Content access rebuilds it
			// from the new contents.
			content = null;
		}

		internal PdfResourceDictionary ResourcesValue =>
			PdfResourceDictionary.Create((PdfDictionary)Entries.GetValue(SchemaResourcesValue));

		internal void InitializeResourcesValue(PdfResourceDictionary resourcesValue)
		{
			Entries.SetValue(SchemaResourcesValue, resourcesValue != null ? resourcesValue.DictionaryValue.CloneForParent(true) : null);
		}

		/// <summary>
		/// Gets the annotations of this <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <returns>
		/// The annotations of this <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfAnnotationCollection Annotations
		{
			get
			{
				if (annotations == null)
				{
					annotations = new PdfAnnotationCollection(this, PdfObjectHelper.GetArray(this, SchemaAnnotationsValue));
				}

				return annotations;
			}
		}

		/// <summary>
		/// Gets or sets the user unit of this <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <returns>
		/// The user unit of this <see cref="PdfPage">PDF page</see>.
		/// Default value is 1.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The value specified for a set operation is less than or equal to zero.
		/// </exception>
		public double UserUnit
		{
			get => ((PdfNumber)Entries.GetValue(SchemaUserUnitValue))?.Value ?? 1;
			set
			{
				// The value must be greater than zero. NaN passes this check because comparisons
				// with NaN are false, and it removes the entry instead.
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, (string)$"{nameof(UserUnit)} must be greater than 0.");

				Entries.SetValue(SchemaUserUnitValue, double.IsNaN(value) ? null : PdfNumber.Create(value));
			}
		}

		/// <summary>
		/// Gets the associated files of this <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <returns>
		/// The associated files of this <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfAssociatedFileCollection AssociatedFiles =>
			associatedFiles ?? (associatedFiles = new PdfAssociatedFileCollection(this));

		/// <summary>
		/// Gets the transformation matrix of this <see cref="PdfPage">PDF page</see> that's applied to page dimensions,
		/// crop origin, media box origin and rotation.
		/// </summary>
		/// <returns>
		/// The transformation matrix of this <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfMatrix Transform
		{
			get
			{
				var cropBox = GetCropBox(PdfPageBox.Screen);
				var matrix = GetInitialTransform(cropBox);

				// The crop box origin is shifted to (0,0). For example, a crop box starting at
				// (10,20) adds a translation of (-10,-20).
				if (cropBox.Left != 0 || cropBox.Bottom != 0)
				{
					var cropMatrix = new PdfMatrix(1, 0, 0, 1, -cropBox.Left, -cropBox.Bottom);
					matrix.Multiply(in cropMatrix);
				}

				return matrix;
			}
		}

		private PdfMatrix GetInitialTransform(PdfRectangle cropBox)
		{
			// Specification:
			// 1. The origin of the page’s default user space for all physical output media shall be translated to match the lower-left corner of the page’s crop box.
			// 2. The page’s default user space units shall be scaled to match the page’s user unit.
			// 3. The page’s default user space shall be rotated clockwise around its origin by the page’s rotation angle.

			var userUnit = UserUnit;
			// With a user unit of 1, the identity matrix is used. With a user unit of 2, both axes
			// double.
			var scaleMatrix = userUnit == 1 ? PdfMatrix.Identity : new PdfMatrix(userUnit, 0, 0, userUnit, 0, 0);

			var rotationAngle = Rotate;
			var rotation = PdfMatrix.GetRotation(rotationAngle);
			// The rotation matrix uses the crop box so that the rotated page stays in positive
			// coordinates.
			if (rotation != 0)
			{
				var rotatationMatrix = PdfMatrix.GetRotation(rotation, cropBox);
				scaleMatrix.Multiply(in rotatationMatrix);
			}

			return scaleMatrix;
		}

		/// <summary>
		/// Gets the size of this <see cref="PdfPage">PDF page</see> calculated as the width and the height
		/// of the <see cref="Crop">crop box</see> rotated according to the <see cref="Rotate">rotate value</see>.
		/// </summary>
		/// <returns>
		/// The size of this <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfSize Size => GetSize(PdfPageBox.Screen);

		internal PdfSize GetSize(PdfPageBox box)
		{
			var mediaBox = GetCropBox(box);
			return PdfSize.Create(mediaBox.CreateSize(), Rotate, UserUnit);
		}

		internal override int PageCount => 1;

		/// <summary>
		/// Converts this <see cref="PdfPage">PDF page</see> to a <see cref="PdfForm">PDF form</see>.
		/// </summary>
		/// <param name="document">
		/// The <see cref="PdfDocument">PDF document</see> for the new <see cref="PdfForm">PDF form</see>.
		/// </param>
		/// <returns>
		/// The new <see cref="PdfForm">PDF form</see>.
		/// </returns>
		public PdfForm ConvertToForm(PdfDocument document)
		{
			return ConvertToForm(document, PdfPageBox.Screen);
		}

		internal PdfForm ConvertToForm(PdfDocument document, PdfPageBox annotationPageBox)
		{
			PrepareForAppearanceCreation();

			// The form spans the normalized media box, and Transform places it. Each annotation's
			// appearance is drawn into the form's content so that annotations become part of the
			// drawing.
			var form = new PdfForm(document, GetMediaBox().Normalize());
			ContentScopeHelper.CopyDictionaryValues(form, this);
			form.Transform = Transform;

			var annotations = Annotations;
			if (annotations.Count > 0)
			{
				var content = form.Content;
				content.BeginEdit();

				foreach (var annotation in annotations)
				{
					content.AddAnnotationAppearance(annotation, PdfMatrix.Identity, annotationPageBox, null, null);
				}

				// A single edit session covers all annotation appearances.
				content.EndEdit(false);
			}

			return form;
		}

		/// <summary>
		/// Ends editing of the content of this <see cref="PdfPage">PDF page</see>
		/// and of the <see cref="PdfAppearance">PDF appearance</see> of its annotation, if either is being edited.
		/// </summary>
		private void PrepareForAppearanceCreation()
		{
			var document = PdfDocument;

			var currentPage = document.CurrentPage;
			// Only the document's current page and current appearance can have an edit open, so
			// only those are closed.
			if (this == currentPage)
			{
				currentPage.Content.EndEdit(false);
			}

			var appearance = document.CurrentAppearance;
			if (appearance?.Owner.Page == this)
			{
				appearance.EndEdit(false);
			}
		}

		/// <summary>
		/// Gets the index of this page within the page tree.
		/// </summary>
		/// <returns>
		/// The index of this <see cref="PdfPage">PDF page</see> within the page tree or -1 if it cannot be found.
		/// </returns>
		internal int GetTreeIndex()
		{
			return PdfDocument?.Pages.IndexOf(this) ?? -1;
		}

		/// <summary>
		/// Gets the label of this <see cref="PdfPage">PDF page</see>.
		/// </summary>
		/// <returns>
		/// The label of this <see cref="PdfPage">PDF page</see>.
		/// </returns>
		internal string GetLabel()
		{
			var label = PdfDocument?.PageLabels.GetText(PdfInteger.Create(GetTreeIndex()));

			if (label == null)
			{
				// Zero based page index to 1 based that's shown when no page label dictionary is specified or no range specifies its index.
				label = (GetTreeIndex() + 1).ToString();
			}

			return label;
		}

		#region IContentScope

		ResourceScope IResourceScopeOwner.Resources => ContentResources;

		PdfBasicContainer IContentScope.ContentsValue
		{
			get => GetContentsValue();
			set => SetContentsValue(value);
		}

		bool IContentScope.IsForm => false;

		bool IContentScope.IsPage => true;

		/// <summary>
		/// A page without a Parent entry is treated as detached from the page tree.
		/// </summary>
		bool IContentScope.IsDetached => Entries.GetValue(PdfPageObject.SchemaParentValue) == null;

		bool IContentScope.CanHaveAnnotations => true;

		PdfDocument IContentScope.Document => PdfDocument;

		PdfSignatureBehavior IContentScope.SignatureBehavior => PdfSignatureBehavior.Implicit;

		PdfPage IContentScope.Page => this;

		PdfFormContent IContentScope.FormContent => null;

		PdfTemplate IContentScope.Template => null;

		ResourceScope IContentScope.Resources
		{
			set => ContentResources = value;
		}

		#endregion

		#region IPdfPageObject

		/// <summary>
		/// This is the same as Transform without the crop-origin translation.
		/// </summary>
		internal PdfMatrix GetRotatableTransform() => GetInitialTransform(GetCropBox(PdfPageBox.Screen));

		PdfMatrix IPdfPageObject.Transform => GetRotatableTransform();

		PdfRectangle IPdfPageObject.GetMediaBox() => GetMediaBox();

		PdfRectangle IPdfPageObject.GetEffectiveBox(PdfPageBox box) => GetEffectiveBox(box);

		PdfContent IPdfPageObject.GetContent(PdfContentType contentType, ResourceScope resources)
		{
			if (contentType == PdfContentType.Page)
			{
				// When no resources are given, the cached page content is returned; any other
				// request gets a fresh content object over a proxy scope.
				if (resources == null)
					return Content;
				return new PdfContent(new ContentScopeProxy(this, resources, false), null, false);
			}

			if (resources == null)
				return new PdfContent(this, contentType, false);
			return new PdfContent(new ContentScopeProxy(this, resources, false), contentType, false);
		}

		ResourceScope IPdfPageObject.Resources => ContentResources;

		#endregion

		internal readonly struct ContentVisitor : IContentVisitor
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly ContentProcessor processor;

			internal ContentVisitor(ContentProcessor processor)
			{
				this.processor = processor;
			}
		}
	}
}
