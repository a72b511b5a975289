/*
 * Wraps a page dictionary and exposes its content, annotations, user unit, associated files, size
 * and transform. Cloning happens in two steps: the override CloneMembers commits pending edits on
 * the source and copies base members. The private overload then copies contents, user unit and
 * annotations. Form fields among the annotations are registered in the target form, and form-level
 * data is merged once. ConvertToForm wraps the page in a form XObject, drawing annotations over
 * the page content. PdfPageCloneContext clones indirect objects across documents but replaces any
 * referenced page dictionary with null.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	internal sealed class PdfPage : PdfPageObject, IPdfContentProvider, IPdfContentResourcesProvider, IPdfContentContainer
	{
		// 7.7.3.3 Page Objects

		// Optional
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ContentsEntryInfo = new PdfDictionaryEntryInfo(
			"Contents",
			PdfValueTypes.Array | PdfValueTypes.Dictionary | PdfValueTypes.Stream,
			86,
			PdfVersion.PDF_1_0,
			PdfValueOptions.Optional,
			null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo AnnotsEntryInfo = new PdfDictionaryEntryInfo(
			"Annots",
			PdfValueTypes.Array,
			86,
			PdfVersion.PDF_1_0,
			PdfValueOptions.Optional,
			null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo UserUnitEntryInfo = new PdfDictionaryEntryInfo(
			"UserUnit",
			PdfValueTypes.Number,
			87,
			PdfVersion.PDF_1_0,
			PdfValueOptions.Optional,
			null);

		/// <summary>
		/// Cached lazily by Content and dropped whenever Content is assigned, so the next read
		/// rebuilds it from the written stream.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfContent content;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAnnotationCollection annotations;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAssociatedFileCollection associatedFiles;


		/// <summary>
		/// Wraps a fresh dictionary and sets its Type to Page through Initialize.
		/// </summary>
		internal static PdfPage Create()
		{
			var page = new PdfPage(PdfDictionary.Create());
			page.Initialize();
			return page;
		}

		/// <summary>
		/// Registers with PdfBasicCollection a factory that wraps a dictionary in a PdfPage.
		/// </summary>
		static PdfPage()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfPage(dictionary)));
		}

		private PdfPage(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal override void Initialize() => Type = PdfObjectType.Page;

		/// <summary>
		/// Returns an empty page; its members are filled in by CloneMembers afterwards.
		/// </summary>
		internal override PdfPageObject CreateClone() => Create();

		private void CloneMembers(PdfPage source)
		{
			var document = this.Document;

			// Within one document, or when there are no contents, the source container is shared
			// as is; across documents it goes through the target document's clone context.
			ContentsEntry = document == source.Document || source.ContentsEntry == null ?
				source.ContentsEntry :
				document.cloneContext.GetOrClone(source.ContentsEntry);

			this.UserUnit = source.UserUnit;

			// This value will be set when first field is encountered.
			var isFormCloned = false;
			// Fetched only when the first field annotation is met, so pages without fields never
			// touch Document.Form.
			PdfFieldCollection targetFieldCollection = null;

			foreach (var sourceAnnotation in source.Annotations)
			{
				if (sourceAnnotation == null)
					continue;

				var sourceField = sourceAnnotation as PdfField;

				if (sourceField != null)
				{
					targetFieldCollection ??= this.Document.Form.Fields;

					// A field whose name is invalid for its type in the target collection is
					// skipped entirely: it is neither cloned nor added.
					if (targetFieldCollection.IsNewFieldNameInvalid(sourceField.Name,
						sourceField.FieldType,
						out _))
					{
						continue;
					}
				}

				// Annotations of type None are not cloned through CreateClone; the else branch
				// copies their raw dictionary instead.
				var targetAnnotation = sourceAnnotation.AnnotationType != PdfAnnotationType.None ?
					sourceAnnotation.CreateClone(sourceAnnotation.Bounds.Clone()) :
					null;

				if (targetAnnotation != null)
				{
					// The add and the member copy are bracketed by BeginInit and EndInit, and
					// EndInit is closed with visualsChanged: false.
					targetAnnotation.Appearance.BeginInit();
					Annotations.Add(targetAnnotation);
					targetAnnotation.CloneMembers(sourceAnnotation);

					if (sourceField != null)
					{
						// Form-level data is merged only at the first cloned field; within one
						// document nothing is merged, but the flag is still set.
						if (!isFormCloned)
						{
							// Clone form before cloning field.
							if (document != source.Document)
							{
								var sourceForm = sourceField.Form;

								if (sourceForm != null)
								{
									var targetForm = this.Document.Form;

									// XFA is copied only when the target lacks it, and
									// NeedAppearances is only raised from false to true, never
									// lowered.
									if (targetForm.XFAEntry == null && sourceForm.XFAEntry != null)
									{
										targetForm.XFAEntry = document.cloneContext.GetOrClone(
											sourceForm.XFAEntry);
									}

									if (!targetForm.NeedAppearances && sourceForm.NeedAppearances)
										targetForm.NeedAppearances = sourceForm.NeedAppearances;

									var sourceFormResources = sourceForm.DefaultResources;

									if (sourceFormResources != null)
									{
										var targetResources = targetForm.DefaultResources;

										// Default resources are cloned when the target has none,
										// otherwise merged into the existing ones.
										if (targetResources == null)
										{
											targetForm.DefaultResources =
												sourceFormResources.GetOrClone(document);
										}
										else
										{
											targetResources.Merge(sourceFormResources,
												document.cloneContext);
										}
									}
								}
							}

							// Clone form only once.
							isFormCloned = true;
						}

						var targetField = (PdfField) targetAnnotation;

						// Member copying is split around AddField; the field is registered under
						// the source name.
						targetField.CloneMembersBeforeInsert(sourceField);

						targetFieldCollection.AddField(targetField,
							sourceField.Name);

						// Clone field after inserting into the target field collection,
						// because child kids in source may be merged to parent and can be collected.
						targetField.CloneMembersAfterInsert(sourceField);
					}

					targetAnnotation.Appearance.EndInit(visualsChanged: false);
				}
				else
				{
					// Within one document the dictionary is deep-cloned; across documents
					// PdfPageCloneContext turns references to page dictionaries into null instead
					// of cloning whole pages.
					targetAnnotation = PdfAnnotation.FromDictionary(
						document == source.Document ?
							sourceAnnotation.Dictionary.Clone(true) :
							(PdfDictionary) new PdfPageCloneContext(document.cloneContext).GetOrClone(
								sourceAnnotation.Dictionary));

					// The copied annotation's page link is cleared before it is added to this
					// page.
					targetAnnotation.Page = null;
					Annotations.Add(targetAnnotation);
				}
			}
		}

		/// <summary>
		/// To complete clone, <see cref="CloneMembers(PdfPage)"/> must be called
		/// after this method and <see cref="PdfDocument.Pages"/> must be cloned prior,
		/// so parent can be cloned, that is required to properly merge inherited resources.
		/// </summary>
		internal override void CloneMembers(PdfPageObject source)
		{
			// The source must be a PdfPage, otherwise the cast throws. Its pending edits are
			// committed first so the cloned entries reflect them.
			var sourcePage = (PdfPage) source;
			sourcePage.CommitChanges();

			// Base members go first; the summary above requires this for inherited resources.
			base.CloneMembers(source);

			CloneMembers(sourcePage);
		}

		// ClassValue
		internal override PdfObjectType Type
		{
			get => this.GetTypeValue(true, PdfObjectType.Page);
			set => this.SetTypeValue(value, true, PdfObjectType.Page);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfBasicContainer ContentsEntry
		{
			// Only a stream or an array is returned; a dictionary value, though allowed by the
			// entry info, yields null just like a missing entry.
			get => dictionary.GetValue<PdfBasicContainer>(ContentsEntryInfo) switch
			{
				PdfStream stream => stream,
				PdfArray array => array,
				_ => null
			};
			set => dictionary[ContentsEntryInfo] = value?.AsSettable(false);
		}

		public PdfContent Content
		{
			// Created on first read with null format data.
			get => content ??= new PdfContent(this, null);

			internal set
			{
				// A non-null value has its font face changes accepted and its elements written
				// into this page's content stream; null clears the content.
				if (value != null)
				{
					value.AcceptFontFaceChanges();
					this.WriteContentElements(value.Elements);
				}
				else
				{
					this.ClearContent();
				}

				content = null;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string ContentStreamText
		{
			get => this.GetContentStreamAsString();
			set => this.SetContentStreamAsString(value, 256);
		}

		public PdfAnnotationCollection Annotations
		{
			get => annotations ??= new PdfAnnotationCollection(this,
				PdfArrayProvider.Create(this, AnnotsEntryInfo));
		}

		public double UserUnit
		{
			// A missing entry means the default unit of 1.
			get => dictionary.GetValue<PdfNumber>(UserUnitEntryInfo)?.Value ?? 1;

			set
			{
				// Zero and negatives throw. NaN passes, because comparisons with NaN are false,
				// and it removes the entry, so the getter falls back to 1.
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than or equal to zero.");

				dictionary[UserUnitEntryInfo] = double.IsNaN(value) ?
					null :
					PdfNumber.Create(value);
			}
		}

		public PdfAssociatedFileCollection AssociatedFiles
		{
			get => associatedFiles ??= new PdfAssociatedFileCollection(this);
		}


		public PdfMatrix Transform
		{
			get
			{
				// First perform clip rect transform since default implicit page clip rect
				// is based on MediaBox. Then perform rotate scale transform.
				var area = GetArea(PdfOutputDeviceType.Screen);
				// Example: area Left 10, Bottom 20, UserUnit 2, no rotation. The scale is 2 and
				// the prepended translation is (-10, -20), so point (110, 20) maps to (100, 0) and
				// then to (200, 0).
				var transform = CreateRotateScaleTransform(area);

				// If rectangle is not at (0, 0) point, perform clip transform.
				if (area.Left != 0 || area.Bottom != 0)
				{
					var clipTransform = new PdfMatrix(1, 0, 0, 1, -area.Left, -area.Bottom);
					transform.Prepend(ref clipTransform);
				}

				return transform;
			}
		}

		private PdfMatrix CreateRotateScaleTransform(PdfRectangle area)
		{
			var userUnit = UserUnit;

			// The identity shortcut is used when the unit is exactly 1.
			var transform = userUnit == 1 ?
				PdfMatrix.Identity :
				new PdfMatrix(userUnit, 0, 0, userUnit, 0, 0);

			var normalizedRotate = PdfMatrix.GetNormalizedRotate(Rotate);

			if (normalizedRotate != 0)
			{
				var rotateTransform = PdfMatrix.GetClockwiseRotateTransform(normalizedRotate, area);
				// Prepending makes the rotation apply before the user-unit scale.
				transform.Prepend(ref rotateTransform);
			}

			return transform;
		}

		public PdfSize Size => GetSize(PdfOutputDeviceType.Screen);

		/// <summary>
		/// Combines the output device's area size with Rotate and UserUnit.
		/// </summary>
		internal PdfSize GetSize(PdfOutputDeviceType outputDevice) =>
			PdfSize.GetTransformedSize(
				GetArea(outputDevice).Size,
				Rotate,
				UserUnit);

		#region Count


		/// <summary>
		/// A page is always one leaf when pages are counted.
		/// </summary>
		internal override int LeafCount => 1;

		#endregion

		#region ConvertToForm

		public PdfForm ConvertToForm(PdfDocument document) => ConvertToForm(document, PdfOutputDeviceType.Screen);

		internal PdfForm ConvertToForm(PdfDocument document, PdfOutputDeviceType outputDevice)
		{
			// Pending edits on this page or its annotation appearances are flushed so the form
			// copies the current stream.
			CommitChanges();

			// The form gets a copy of Area, the page content and the full page Transform, clip
			// translation included.
			var form = new PdfForm(document, Area.Clone());
			form.SetContent(this);
			form.Transform = Transform;

			// The page annotations have higher priority than the form XObject itself,
			// so synthesize form content like this: <page content> Q <annotations>.
			var annotations = this.Annotations;

			// Each annotation is drawn with an identity matrix after the page content, and only
			// when any exist.
			if (annotations.Count > 0)
			{
				var formContent = form.Content;
				formContent.BeginEdit();

				foreach (var annotation in annotations)
					formContent.DrawAnnotation(annotation, PdfMatrix.Identity, outputDevice, null, null);

				formContent.EndEdit(false);
			}

			return form;
		}

		#endregion

		private void CommitChanges()
		{
			// Ends the edit if this page is the document's editing page, and updates an appearance
			// being changed when it belongs to an annotation on this page.
			var editingPage = Document.EditingPage;

			if (this == editingPage)
				editingPage.Content.EndEdit(false);

			var changingAppearance = Document.ChangingAppearance;

			if (changingAppearance != null && changingAppearance.Annotation.Page == this)
			{
				changingAppearance.Update(visualsChanged: false);
			}
		}


		#region IPdfContentResourcesProvider

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentResources IPdfContentResourcesProvider.Resources => Resources;

		#endregion


		#region IPdfContentProvider

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfBasicContainer IPdfContentProvider.Contents
		{
			get => ContentsEntry;
			set => ContentsEntry = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.IsSelfContained => false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.CanBreak => true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IPdfContentProvider.HasInheritedResources
		{
			// True when the page has no Resources entry of its own.
			get => dictionary[ResourcesEntryInfo] == null;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDocument IPdfContentProvider.Document => Document;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentEditMode IPdfContentProvider.EditMode => PdfContentEditMode.Implicit;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPage IPdfContentProvider.AsPage => this;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFormContent IPdfContentProvider.AsFormContent => null;

		void IPdfContentProvider.SetResources(PdfContentResources value) => Resources = value;

		#endregion


		#region IPdfContentContainer

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfMatrix IPdfContentContainer.Transform => CreateRotateScaleTransform(GetArea(PdfOutputDeviceType.Screen));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfRectangle IPdfContentContainer.Area => Area;

		PdfRectangle IPdfContentContainer.GetClip(PdfOutputDeviceType outputDevice) => GetClip(outputDevice);

		PdfContent IPdfContentContainer.GetContent(PdfContentFormatData formatData,
			PdfContentResources fallbackResources)
		{
			// With Initial format data and no fallback, the cached Content is returned. Otherwise
			// a new PdfContent is built, over a provider carrying the fallback resources if given,
			// using null format data for Initial and formatData otherwise.
			return (formatData == PdfContentFormatData.Initial) ?
				(fallbackResources != null) ?
					new PdfContent(
						new PdfContentProvider(this, fallbackResources, isFormContent: false),
						null) :
					Content :
				(fallbackResources != null) ?
					new PdfContent(
						new PdfContentProvider(this, fallbackResources, isFormContent: false),
						formatData) :
					new PdfContent(this, formatData);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentResources IPdfContentContainer.Resources => Resources;

		#endregion

		/// <summary>
		/// Direct containers are cloned recursively with this same routine. A value held by an
		/// indirect object is resolved through its indirect parent, so each shared object is cloned
		/// once per context.
		/// </summary>
		internal readonly struct PdfPageCloneContext
		{
			private readonly PdfCloneContext context;

			internal PdfPageCloneContext(PdfCloneContext context)
			{
				this.context = context;
			}

			internal PdfBasicContainer GetOrClone(PdfBasicContainer source)
			{
				return source.IsValueOfIndirect ?
					(PdfBasicContainer) GetOrClone(source.IndirectParent).Value :
					source.Clone(GetOrClone);
			}

			private PdfIndirectObject GetOrClone(PdfIndirectObject source) =>
				context.GetClone(source) ?? Clone(source);

			private PdfIndirectObject Clone(PdfIndirectObject source)
			{
				var target = new PdfIndirectObject();
				// The target is registered before its value is cloned, so references back to the
				// source resolve to this target instead of recursing again.
				context.SetClone(source, target);

				// Avoid cloning associated page as it may contain key entries.
				if (source.Value is PdfDictionary dictionary
					&& dictionary.GetTypeValue(false, false, PdfObjectType.Page) == PdfObjectType.Page)
					target.Value = PdfBasicObject.Null;
				else
					target.CloneValue(source, GetOrClone);

				return target;
			}
		}
	}
}
