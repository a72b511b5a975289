using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a button form field.
	/// </summary>
	public sealed class PdfButtonField : PdfField
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEnumeratedEntry highlightModeEntry = new(Resources.Highlight, PdfEntryType.Name, 416, PdfVersion.PDF_1_0,
			PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfButtonAppearance appearance;

		// Registers the button field type.
		static PdfButtonField()
		{
			// The static constructor registers a factory so that loaded dictionaries of this field
			// type come back as instances of this class.
			PdfBasicCollection.RegisterFieldType(PdfFieldFactory.Create<PdfButtonField>(dictionary => new PdfButtonField(dictionary)));
		}

		/// <summary>
		/// Initializes new instance of <see cref="PdfButtonField"/> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		internal PdfButtonField(PdfDictionary dictionary) : base(dictionary)
		{
		}

		/// <summary>
		/// Constructs a new PDF button field widget object from the given <paramref name="bounds"/>.
		/// </summary>
		/// <param name="bounds">The bounding rectangle.</param>
		internal static PdfButtonField CreateField(PdfRectangle bounds)
		{
			var field = new PdfButtonField(PdfDictionary.Create());
			field.Initialize(bounds);

			return field;
		}

		/// <summary>
		/// Initializes the field with the parent and the widget.
		/// </summary>
		private protected override void Initialize(PdfRectangle bounds)
		{
			base.Initialize(bounds);

			this.SetFieldType(PdfFieldTypeCode.Button);
			// The push button flag is what tells a button apart from check boxes and radio buttons
			// that share the button field type.
			this.SetFlags(EnumHelper.SetFlag(this.GetFlags(), PdfFieldFlags.Pushbutton, true));
		}

		/// <summary>
		/// Gets the field type.
		/// </summary>
		public override PdfFieldType FieldType => PdfFieldType.Button;

		/// <summary>
		/// Gets the appearance of the annotation.
		/// </summary>
		public PdfButtonAppearance Appearance => this.appearance ??= new PdfButtonAppearance(this);

		/// <summary>
		/// Gets the appearance of the field.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfAppearance InternalAppearance => this.Appearance;

		/// <summary>
		/// Sets highlight mode for the non-hover button state represented as <see cref="PdfHighlightMode"/>.
		/// </summary>
		public PdfHighlightMode HighlightMode
		{
			// Invert is stored as a missing entry, so writing it explicitly would add nothing.
			set => this.dictionary.SetEnumerated(PdfButtonField.highlightModeEntry,
				value != PdfHighlightMode.Invert ? PdfEnum.Value(value) : null);
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override object DefaultValue
		{
			get => null;
			// A push button holds no value, so a default value cannot be set.
			set => throw new InvalidOperationException();
		}

		/// <inheritdoc/>
		internal override PdfAnnotation Create(PdfRectangle bounds)
			=> PdfButtonField.CreateField(bounds);
	}
}
