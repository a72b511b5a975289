using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a check box form field.
	/// </summary>
	public sealed class PdfCheckBoxField : PdfToggleButtonField
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfName stateName = PdfName.CreateStatic(Resources.CheckBoxStateName);

		// Registers the check box field type.
		static PdfCheckBoxField()
		{
			// This registration runs only once the static constructor has run, that is, once the
			// type is first used.
			PdfBasicCollection.RegisterFieldType(PdfFieldFactory.Create<PdfCheckBoxField>(dictionary => new PdfCheckBoxField(dictionary)));
		}

		/// <summary>
		/// Initializes new instance of <see cref="PdfCheckBoxField"/> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		internal PdfCheckBoxField(PdfDictionary dictionary) : base(dictionary)
		{
		}

		/// <summary>
		/// Constructs a new PDF check box widget object from the given <paramref name="bounds"/>.
		/// </summary>
		/// <param name="bounds">The bounding rectangle.</param>
		internal static PdfCheckBoxField CreateField(PdfRectangle bounds)
		{
			var field = new PdfCheckBoxField(PdfDictionary.Create());
			field.Initialize(bounds);

			return field;
		}

		/// <summary>
		/// Gets the field type.
		/// </summary>
		public override PdfFieldType FieldType => PdfFieldType.CheckBox;

		/// <summary>
		/// Gets or sets the export value for this <see cref="PdfCheckBoxField"/>.
		/// </summary>
		/// <exception cref="ArgumentException">Setting empty or <c>null</c> value.</exception>
		/// <exception cref="PdfInvalidNameException">Setting invalid name value.</exception>
		public string ExportValue
		{
			get => this.GetExportValue()?.ToString();
			[param: DisallowNull]
			set
			{
				// An export value becomes a PDF name for the on state, so empty and null are
				// rejected before the name is created.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(Resources.CantBeEmpty);

				// Assigning an unchanged value does not rewrite the export value.
				if (value != this.ExportValue)
					this.SetExportValue(PdfName.Create(value));
			}
		}

		/// <summary>
		/// Clears the annotation's appearance state property.
		/// </summary>
		/// <remarks>
		/// Check box doesn't need the clearing logic.
		/// </remarks>
		private protected override bool ClearAppearanceState()
			=> false;

		/// <inheritdoc/>
		internal override PdfAnnotation Create(PdfRectangle bounds)
			=> PdfCheckBoxField.CreateField(bounds);
	}
}
