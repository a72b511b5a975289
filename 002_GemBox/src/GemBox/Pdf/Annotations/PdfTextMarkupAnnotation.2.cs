using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents a text markup annotation.
	/// </summary>
	public sealed partial class PdfTextMarkupAnnotation : PdfMarkupAnnotation
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayAdapter quadPointsProperty;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfAnnotationType annotationType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfTextMarkupAppearance appearance;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfQuadCollection quadCollection;

		#endregion

		#region Constructors

		/// <summary>
		/// Registers the factory so dictionaries read from a file can be turned into this
		/// annotation type; the static quad-points descriptor is built first because the factory
		/// path reads it.
		/// </summary>
		static PdfTextMarkupAnnotation()
		{
			quadPointsProperty = new PdfArrayAdapter(
				EncryptedStrings.Get(977153883),
				PdfType.Array,
				411,
				PdfVersion.PDF_1_0,
				PdfPropertyPresence.Required,
				null
			);

			PdfBasicCollection.RegisterFactory(ObjectFactory.Create<PdfTextMarkupAnnotation>(FromDictionary));
		}

		PdfTextMarkupAnnotation(PdfDictionary dictionary, PdfAnnotationType annotationType)
			: base(dictionary) =>
			this.annotationType = annotationType;

		/// <summary>
		/// Subtype is written before initialization so the dictionary already names the markup kind
		/// when bounds and quad points are added.
		/// </summary>
		internal static PdfTextMarkupAnnotation CreateInternal(PdfRectangle bounds, PdfAnnotationType annotationType)
		{
			var annotation = new PdfTextMarkupAnnotation(PdfDictionary.Create(), annotationType);
			annotation.SetSubtype(annotationType);
			annotation.__nec21002424bbcb1bf33a4390(bounds);
			return annotation;
		}

		#endregion

		#region Protected methods

		private protected override void __nec21002424bbcb1bf33a4390(PdfRectangle bounds)
		{
			// Initialize the required dictionary items.
			Initialize(bounds);
			// Starts with an empty quad-points array so Quads always has an array to wrap; the
			// appearance then adds one quad from Bounds if none are given.
			dictionary[quadPointsProperty] = PdfArray.Create();
		}

		#endregion


		#region Public members

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		/// <value>The annotation type.</value>
		public override PdfAnnotationType AnnotationType { get => this.annotationType; }

		internal void SetAnnotationType(PdfAnnotationType annotationType) {
			this.annotationType = annotationType;
			// Keeps the stored type and the dictionary subtype in step; changing only the field
			// would leave the written subtype stale.
			SetSubtype(annotationType);
		}

		/// <summary>
		/// Gets the annotation appearance.
		/// </summary>
		/// <value>The annotation appearance.</value>
		public new PdfTextMarkupAppearance Appearance { get => this.appearance ??= new PdfTextMarkupAppearance(this); }

		[System.Runtime.CompilerServices.SpecialName]
		private protected override PdfAppearance __n535f8a0613ffefab16ccf5a1() => Appearance;

		/// <summary>
		/// Gets or sets the annotation content that will be displayed in the pop-up window when the annotation is opened.
		/// </summary>
		/// <value>The annotation contents.</value>
		public string Content { get => __n95de1287d883e4b6a2a79aa6(); set => __na9c845687793f3bb0ebb6421(value); }

		/// <summary>
		/// Gets or sets the annotation's intent.
		/// </summary>
		/// <value>The intent.</value>
		public new PdfMarkupAnnotationIntent Intent { get => base.Intent; set => SetIntent(value); }

		/// <summary>
		/// Underline and squiggly accept only the Underline intent, strike-out accepts either
		/// strike-out intent, and highlight accepts none.
		/// </summary>
		private protected override bool __n111ae92aafd906986752031f(PdfMarkupAnnotationIntent definedAnnotationIntent) =>
			AnnotationType switch {
				PdfAnnotationType.Underline or PdfAnnotationType.Squiggly => definedAnnotationIntent is PdfMarkupAnnotationIntent.Underline,
				PdfAnnotationType.StrikeOut => definedAnnotationIntent is PdfMarkupAnnotationIntent.StrikeOutTextEdit or PdfMarkupAnnotationIntent.StrikeOutText,
				_ => false,
			};

		/// <summary>
		/// Gets the quadrilaterals defining the marked-up area.
		/// </summary>
		/// <value>The quadrilaterals defining the marked-up area.</value>
		public PdfCollection<PdfQuad> Quads { get => this.quadCollection ??= new PdfQuadCollection(quadPointsProperty.GetTypedValue(dictionary)!, this); }

		/// <summary>
		/// Relies on Quads having been read first, since the collection is created lazily;
		/// otherwise quadCollection is null.
		/// </summary>
		internal PdfRect GetQuadsBounds() => this.quadCollection!.GetBounds();

		#endregion

		#region Copying

		/// <summary>
		/// Creates a new annotation of the same type with the specified bounds.
		/// </summary>
		/// <returns>A new annotation of the same type.</returns>
		internal override PdfAnnotation __na9c845687793f3bb0ebb6421(PdfRectangle bounds) =>
			CreateInternal(bounds, AnnotationType);

		internal override void __nec21002424bbcb1bf33a4390(PdfAnnotation source)
		{
			base.__nec21002424bbcb1bf33a4390(source);
			// The base copy runs first; the cast assumes the source is a text markup annotation.
			CopyFrom((PdfTextMarkupAnnotation)source);
		}

		/// <summary>
		/// Copy members of the given source object to the current object.
		/// </summary>
		/// <param name="source">The source object used to copy members.</param>
		void CopyFrom(PdfTextMarkupAnnotation source)
		{
			Content = source.Content;

			// If annotations are in the same document, clone "as is", otherwise clone with resources.
			var document = Document!;
			var quadPoints = (PdfArray)source.dictionary[quadPointsProperty]!;
			// Within one document the array is deep-cloned directly; across documents it goes
			// through the target document's map so referenced objects belong to that document,
			// then the mapped result is cloned shallowly.
			dictionary[quadPointsProperty] = (document == source.Document ? quadPoints.Clone(true) : document.map.Clone(quadPoints).Clone(false));
		}

		#endregion
	}
}
