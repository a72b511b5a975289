/*
 * One annotation class serves both square and circle annotations. The type is passed to Create for
 * new annotations, or read from the dictionary by the registered factory, and then kept in a
 * read-only property. The class adds the description and the RD padding entry, exposed both as a
 * padding and, through an obsolete property, as a rectangle. Cloning creates an annotation of the
 * same type and copies the description and padding.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfSquareCircleAnnotation : PdfMarkupAnnotation
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo RDEntryInfo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSquareCircleAppearance appearance;

		internal static PdfSquareCircleAnnotation Create(PdfRectangle bounds, PdfAnnotationType annotationType)
		{
			var annotation = new PdfSquareCircleAnnotation(PdfDictionary.Create(), annotationType);
			// The type is written here, before Initialize, because Initialize only sets the
			// bounds.
			annotation.SetAnnotationType(annotationType);
			annotation.Initialize(bounds);
			return annotation;
		}

		static PdfSquareCircleAnnotation()
		{
			// RD holds the differences between the annotation rectangle and the drawn shape. It is
			// optional and comes from PDF 1.5.
			RDEntryInfo = new PdfDictionaryEntryInfo("RD", PdfValueTypes.Array, 410,
				PdfVersion.PDF_1_5, PdfValueOptions.Optional);

			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary =>
				new PdfSquareCircleAnnotation(dictionary, GetAnnotationType(dictionary))));
		}

		private PdfSquareCircleAnnotation(PdfDictionary dictionary, PdfAnnotationType annotationType)
			: base(dictionary)
		{
			// Fixed at construction with no setter, so a loaded annotation keeps the type found in
			// its dictionary.
			AnnotationType = annotationType;
		}

		private protected override void Initialize(PdfRectangle bounds)
		{
			InitializeBounds(bounds);
		}

		public override PdfAnnotationType AnnotationType { get; }

		public PdfSquareCircleAppearance Appearance => appearance ?? (appearance = new PdfSquareCircleAppearance(this));

		private protected override PdfAppearance AppearanceCore => Appearance;

		public string Description
		{
			get => Contents;
			set => Contents = value;
		}

		[Obsolete("Use BoundsPadding property instead.")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRectangle RectangleDifference
		{
			get => dictionary.GetValue<PdfArray>(RDEntryInfo)?.GetOrCreateAttachedObject<PdfRectangle>();
			// Stores the rectangle's source array, made settable, in the RD entry; null removes
			// the entry.
			set => dictionary[RDEntryInfo] = value?.Source.AsSettable(false);
		}

		public PdfPadding BoundsPadding
		{
			get => PdfPadding.FromArray(dictionary.GetValue<PdfArray>(RDEntryInfo));
			set => SetBoundsPadding(RDEntryInfo, value, false);
		}

		internal override PdfAnnotation CreateClone(PdfRectangle bounds) =>
			Create(bounds, AnnotationType);

		internal override void CloneMembers(PdfAnnotation source)
		{
			base.CloneMembers(source);
			CloneMembers((PdfSquareCircleAnnotation) source);
		}

		private void CloneMembers(PdfSquareCircleAnnotation source)
		{
			Description = source.Description;
			BoundsPadding = source.BoundsPadding;
		}
	}
}
