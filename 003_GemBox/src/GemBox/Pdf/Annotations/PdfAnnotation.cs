using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents a PDF annotation, an object associated with a location of a page or document.
	/// </summary>
	/// <seealso cref="PdfPage.Annotations"/>
	internal abstract class PdfAnnotation : PdfObject
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected readonly PdfDictionary dictionary;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo RectEntryInfo = new PdfDictionaryEntryInfo("Rect", PdfValueTypes.Array, PdfStandardsConformance.Any, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ContentsEntryInfo = new PdfDictionaryEntryInfo("Contents", PdfValueTypes.String, PdfStandardsConformance.Any, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PEntryInfo = new PdfDictionaryEntryInfo("P", PdfValueTypes.Dictionary, PdfStandardsConformance.Any, PdfVersion.PDF_1_3, PdfValueOptions.Indirect);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FEntryInfo = new PdfDictionaryEntryInfo("F", PdfValueTypes.Number, PdfStandardsConformance.Any, PdfVersion.PDF_1_1, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAssociatedFileCollection associatedFiles;

		#endregion

		#region Properties

		public abstract PdfAnnotationType AnnotationType { get; }

		#endregion

		#region Constructors

		private protected PdfAnnotation(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		#endregion

		#region Methods

		private protected abstract void Initialize(PdfRectangle bounds);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected abstract PdfAppearance AppearanceCore { get; }

		/// <returns>
		/// Returns a clone of this instance
		/// or <see langword="null"/> if not supported for the current annotation type.
		/// </returns>
		internal abstract PdfAnnotation CreateClone(PdfRectangle bounds);

		#endregion

		#region Implemented Interfaces

		#region IPdfCollectionSource

		internal override sealed PdfBasicCollection Source => dictionary;

		#endregion

		#region IPdfDictionarySource

		internal override sealed PdfDictionary Dictionary => dictionary;

		#endregion

		#endregion

		#region Internal

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDocument Document => (PdfDocument)dictionary.Root?.AttachedObject;

		#endregion

		#region Methods

		internal static PdfAnnotation FromDictionary(PdfDictionary dictionary)
		{
			// An annotation wrapper is created once per dictionary; returning the attached object
			// keeps every lookup pointing to the same instance. If something other than an
			// annotation is attached, the result is null.
			if (dictionary.AttachedObject != null)
				return dictionary.AttachedObject as PdfAnnotation;

			// Square and Circle share one class, widgets become form fields, and any unrecognized
			// or missing Subtype maps to the unknown annotation class rather than failing.
			return GetAnnotationType(dictionary) switch
			{
				PdfAnnotationType.Text => dictionary.GetOrCreateAttachedObject<PdfStickyNoteAnnotation>(),
				PdfAnnotationType.Link => dictionary.GetOrCreateAttachedObject<PdfLinkAnnotation>(),
				PdfAnnotationType.FreeText => dictionary.GetOrCreateAttachedObject<PdfFreeTextAnnotation>(),
				PdfAnnotationType.Square or
				PdfAnnotationType.Circle => dictionary.GetOrCreateAttachedObject<PdfSquareCircleAnnotation>(),
				PdfAnnotationType.Stamp => dictionary.GetOrCreateAttachedObject<PdfStampAnnotation>(),
				PdfAnnotationType.FileAttachment => dictionary.GetOrCreateAttachedObject<PdfFileAttachmentAnnotation>(),
				PdfAnnotationType.Sound => dictionary.GetOrCreateAttachedObject<PdfSoundAnnotation>(),
				PdfAnnotationType.Widget => Forms.PdfField.CreateField(dictionary),
				PdfAnnotationType.Redact => dictionary.GetOrCreateAttachedObject<PdfRedactionAnnotation>(),
				_ => dictionary.GetOrCreateAttachedObject<PdfUknownAnnotation>(),
			};
		}

		private protected void SetAnnotationType(PdfAnnotationType value)
		{
			dictionary[PdfDictionary.SubtypeEntryInfo] = PdfEnum.GetName(value);
		}

		internal static PdfAnnotationType GetAnnotationType(PdfDictionary dictionary)
		{
			// A missing or unrecognized Subtype name yields Uknown instead of throwing.
			return PdfEnum.GetEnum<PdfAnnotationType>((PdfName)dictionary[PdfDictionary.SubtypeEntryInfo]) ?? PdfAnnotationType.Uknown;
		}

		#endregion

		#region Object==

		#region Bounds

		/// <summary>
		/// Gets or sets the <see cref="PdfRectangle"/>, in default user space units, representing bounds of this annotation.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		public PdfRectangle Bounds
		{
			// Reads Rect as a required array and reuses the rectangle object attached to it, so
			// repeated reads return the same wrapper instead of a new one each time.
			get => dictionary.GetValue<PdfArray>(RectEntryInfo).GetOrCreateAttachedObject<PdfRectangle>();
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				// The old bounds must be read before Rect is replaced, because afterwards the
				// getter returns the new rectangle and the size comparison would always be equal.
				var oldBounds = Bounds;
				dictionary[RectEntryInfo] = value.Source.AsSettable();

				// Update refreshing appearance only if either width or height is changed.
				if (value.Width != oldBounds.Width || value.Height != oldBounds.Height)
					Appearance.OnChanged();
			}
		}

		/// <summary>
		/// Sets the bounds by using passed arguments as coordinates, in default user space units, of the rectangle.
		/// </summary>
		public void SetBounds(double left, double bottom, double right, double top)
		{
			Bounds = PdfRectangle.Create(left, bottom, right, top);
		}

		/// <summary>
		/// Sets the bounds by using the current left and bottom values of <see cref="Bounds"/>,
		/// and the passed arguments as width and height, in default user space units.
		/// </summary>
		public void SetBounds(double width, double height)
		{
			var oldBounds = Bounds;
			// Keeps the current lower-left corner and only resizes; for example bounds (10, 20,
			// 110, 70) with SetBounds(50, 30) become (10, 20, 60, 50).
			Bounds = PdfRectangle.Create(oldBounds.Left, oldBounds.Bottom, new PdfSize(width, height));
		}

		private protected void InitializeBounds(PdfRectangle value)
		{
			// Used while the annotation is being built: it writes Rect without comparing against
			// old bounds or refreshing the appearance, since no earlier Rect need exist yet.
			dictionary[RectEntryInfo] = value.Source.AsSettable();
		}

		#endregion

		public PdfPage Page
		{
			// The page is resolved from the P entry, so an annotation not attached to a collection
			// has no page.
			get => ((PdfDictionary)dictionary[PEntryInfo])?.GetOrCreateAttachedObject<PdfPage>();
			internal set
			{
				// Setting null removes the P entry; the collection uses this on attach and detach,
				// and a non-null Page is what marks an annotation as already owned.
				dictionary[PEntryInfo] = value?.Dictionary;
			}
		}

		#region Visibility & Print

		/// <returns>
		/// <see langword="true"/> if the annotation may be rendered on the <paramref name="outputDevice"/> taking
		/// into account checking whether the NoView (or Print) flag is not present as well as checking
		/// whether the Hidden flag is also present. If <see langword="true"/>, the
		/// <paramref name="noRotate"/>, <paramref name="form"/>, <paramref name="annotationBounds"/>,
		/// and <paramref name="boundingBox"/> arguments will have valid values;
		/// otherwise they will have unspecified values.
		/// </returns>
		internal bool IsVisible(PdfOutputDeviceType outputDevice, PdfForm explicitForm, out bool noRotate, out PdfForm form, out PdfRectangle annotationBounds, out PdfRectangle boundingBox)
		{
			noRotate = false;
			annotationBounds = Bounds;
			// An empty Rect is never drawn, whatever the flags say.
			if (annotationBounds.IsEmpty)
			{
				form = null;
				boundingBox = null;
				return false;
			}

			switch (AnnotationType)
			{
				// These types are never rendered from their own appearance here, so the method
				// reports them invisible before any appearance is built.
				case PdfAnnotationType.Link:
				case PdfAnnotationType.Popup:
				case PdfAnnotationType.Projection:

					form = null;
					boundingBox = null;
					return false;
			}

			// explicitForm (which is an appearance stream for a non-active page object) has precedence over actual Appearance and its Normal appearance stream.
			if (explicitForm != null)
				form = explicitForm;
			else
			{
				var appearance = Appearance;
				if (!appearance.IsValid)
				{
					form = null;
					boundingBox = null;
					return false;
				}

				// Get may still return null for a valid appearance, which the next check handles.
				form = appearance.Get();
			}

			if (form == null)
			{
				boundingBox = null;
				return false;
			}

			boundingBox = form.BoundingBox;
			// An appearance form with an empty BBox draws nothing, so it counts as invisible.
			if (boundingBox.IsEmpty)
				return false;

			var flags = Flags;

			// The Invisible flag applies only to annotations of an unknown type.
			if (PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Invisible) && AnnotationType == PdfAnnotationType.Uknown)
				return false;

			// Hidden always wins. For a printer the Print flag must be present; for any other
			// device only NoView hides the annotation.
			bool visible = !PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Hidden) && (outputDevice == PdfOutputDeviceType.Printer ? PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Print) : !PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.NoView));
			if (visible)
				noRotate = PdfAnnotationFlagsHelper.Has(Flags, PdfAnnotationFlags.NoRotate);

			return visible;
		}

		#endregion

		#region Obsolete Flags

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected bool HiddenCore
		{
			get
			{
				var flags = Flags;

				// Reports hidden if either Hidden or the obsolete NoView flag is set.
				return PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Hidden) || PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.NoView);
			}
			set
			{
				// In this context, the NoView flag is obsolete and should not be set at the same time
				// as the Print and Hidden flags; a processor that encounters an annotation with these
				// flags both unset or both set should continue to accept the Hidden flag and ignore the NoView flag.
				var flags = Flags;
				if (value)
				{
					// A printable annotation is hidden by NoView instead of Hidden, because Hidden
					// would also suppress printing; a non-printable one uses Hidden and clears
					// NoView.
					if (PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Print))
						flags = PdfAnnotationFlagsHelper.Set(PdfAnnotationFlagsHelper.Set(flags, PdfAnnotationFlags.Hidden, false), PdfAnnotationFlags.NoView, true);
					else
						flags = PdfAnnotationFlagsHelper.Set(PdfAnnotationFlagsHelper.Set(flags, PdfAnnotationFlags.Hidden, true), PdfAnnotationFlags.NoView, false);
				}
				else
				{
					// Clearing visibility clears both flags, so neither form of hiding remains.
					flags = PdfAnnotationFlagsHelper.Set(PdfAnnotationFlagsHelper.Set(flags, PdfAnnotationFlags.Hidden, false), PdfAnnotationFlags.NoView, false);
				}

				Flags = flags;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected bool PrintCore
		{
			get
			{
				var flags = Flags;

				// The Print flag should be ignored when the Hidden flag is set.
				return !PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Hidden) && PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Print);
			}
			set
			{
				// In this context, the NoView is obsolete and should not be set at the same time as the Print and Hidden flags;
				// a processor that encounters an annotation with these flags both unset or both set should continue to accept the Hidden flag and ignore the NoView flag.
				var flags = Flags;
				// Print is written first so that the checks below see the updated value.
				flags = PdfAnnotationFlagsHelper.Set(flags, PdfAnnotationFlags.Print, value);
				if (value)
				{
					// Turning on Print while Hidden is set would be ignored, so Hidden is
					// converted to NoView; the annotation stays hidden on screen but prints.
					if (PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.Hidden))
						flags = PdfAnnotationFlagsHelper.Set(PdfAnnotationFlagsHelper.Set(flags, PdfAnnotationFlags.Hidden, false), PdfAnnotationFlags.NoView, true);
				}
				else
				{
					// Turning off Print while NoView is set converts it to Hidden, because with
					// Print off the two hiding forms are equivalent and Hidden is the one readers
					// accept.
					if (PdfAnnotationFlagsHelper.Has(flags, PdfAnnotationFlags.NoView))
						flags = PdfAnnotationFlagsHelper.Set(PdfAnnotationFlagsHelper.Set(flags, PdfAnnotationFlags.Hidden, true), PdfAnnotationFlags.NoView, false);
				}

				Flags = flags;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected bool ReadOnlyCore
		{
			get => PdfAnnotationFlagsHelper.Has(Flags, PdfAnnotationFlags.ReadOnly);
			set => Flags = PdfAnnotationFlagsHelper.Set(Flags, PdfAnnotationFlags.ReadOnly, value);
		}

		#endregion

		/// <summary>
		/// Gets or sets the value indicating whether this annotation cannot be deleted or its attributes
		/// (such as <see cref="Bounds"/>) cannot be modified.
		/// </summary>
		public bool Locked
		{
			get => PdfAnnotationFlagsHelper.Has(Flags, PdfAnnotationFlags.Locked);
			set => Flags = PdfAnnotationFlagsHelper.Set(Flags, PdfAnnotationFlags.Locked, value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected string Contents
		{
			get => dictionary[ContentsEntryInfo]?.ToString();
			// A null string removes the Contents entry.
			set => dictionary[ContentsEntryInfo] = PdfString.CreateOrNull(value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfAnnotationFlags Flags
		{
			get
			{
				var value = dictionary.GetValue<PdfInteger>(FEntryInfo);
				// A missing F entry reads as no flags.
				return value == null ? PdfAnnotationFlags.None : (PdfAnnotationFlags)value.Value;
			}
			// No flags removes the F entry rather than storing 0, so the default is left implicit
			// in the file.
			set => dictionary[FEntryInfo] = (int)value != 0 ? PdfInteger.Create((int)value) : null;
		}

		public PdfAssociatedFileCollection AssociatedFiles => associatedFiles ??= new PdfAssociatedFileCollection(this);

		public PdfAppearance Appearance => AppearanceCore;

		#endregion

		#region Virtual

		internal virtual void CloneMembers(PdfAnnotation source)
		{
			var document = Document;
			// When cloning across documents, the source indirect object is mapped to this clone so
			// that later references to it resolve to the copy.
			if (!ReferenceEquals(document, source.Document) && source.Source.IsValueOfIndirect)
				document.cloneContext.Set(source.Source, Source);

			// Flags are copied before the appearance, so appearance cloning sees the target's
			// final flags.
			Flags = source.Flags;

			Appearance.CloneMembers(source.Appearance);
		}

		/// <summary>
		/// Quad changes alter the drawn region, so the appearance is marked for regeneration.
		/// </summary>
		internal void OnQuadsChanged()
		{
			Appearance.OnChanged();
		}

		#endregion

		#endregion
	}
}
