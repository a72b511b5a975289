using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// A toggle button field with the Radio flag. A new one has NoToggleToOff set as well, so
	/// clicking a checked button does not turn it off.
	/// </summary>
	internal sealed class PdfRadioButtonField : PdfToggleButtonField
	{
		#region Static members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal const string ChoicePrefix = "Choice";

		internal static PdfRadioButtonField Create(PdfRectangle bounds)
		{
			var result = new PdfRadioButtonField(PdfDictionary.Create());

			result.Initialize(bounds);

			return result;
		}

		#endregion

		#region Constructors

		static PdfRadioButtonField()
		{
			RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfRadioButtonField(dictionary)));
		}

		internal PdfRadioButtonField(PdfDictionary dictionary)
			: base(dictionary)
		{ }

		#endregion

		#region Methods

		private protected override void Initialize(PdfRectangle bounds)
		{
			base.Initialize(bounds);
			FieldFlags = FieldFlags.Set(PdfFieldFlags.Radio, true);
			// Set together with the Radio flag, so a newly created group cannot be toggled to all
			// off.
			NoToggleToOff = true;
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override PdfFieldType FieldType => PdfFieldType.RadioButton;

		/// <summary>
		/// Gets or sets a value indicating whether this form field belongs to a radio button group whose toggle state is currently set to "checked" (<see cref="PdfFormWidget.Checked"/> is <see langword="true"/>).
		/// </summary>
		/// <remarks>
		/// If the returned value is <see langword="null"/> no changes will be performed when the value is set.
		/// If the value is <see langword="null"/> and is set to <see langword="null"/>, field is reset to the first choice.
		/// </remarks>
		/// <exception cref="ArgumentException"><paramref name="value"/> is <see langword="null"/> or empty.</exception>
		/// <inheritdoc cref="PdfFieldAppearance.OnChanged"/>
		public string? Choice
		{
			get => AppearanceExportValue?.ToString();
			[param: DisallowNull]
			set
			{
				// Null and empty strings are rejected before the comparison, so a choice can never
				// be cleared through this setter.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException("Argument cannot be null or empty.");

				// The comparison is ordinal and case-sensitive, so a change only in letter case
				// still writes a new export value.
				if (!string.Equals(value, Choice))
					AppearanceExportValue = PdfName.Create(value!);
			}
		}

		/// <inheritdoc/>
		public bool SelectedInUnison
		{
			get => FieldFlags.Has(PdfFieldFlags.RadiosInUnison);
			set
			{
				if (SelectedInUnison != value)
				{
					FieldFlags = FieldFlags.Set(PdfFieldFlags.RadiosInUnison, value);
					// A change to the unison flag changes how the widgets' export values are
					// assigned, so they are reapplied from the current value.
					UpdateAppearanceExportValues(AppearanceExportValue);
				}
			}
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override bool CheckedIndependently => !SelectedInUnison;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool NoToggleToOff
		{
			get => FieldFlags.Has(PdfFieldFlags.NoToggleToOff);
			set => FieldFlags = FieldFlags.Set(PdfFieldFlags.NoToggleToOff, value);
		}

		#endregion

		#region Methods

		/// <inheritdoc/>
		private protected override bool IgnoreSwitchStates(bool value) => (NoToggleToOff && !value) || base.IgnoreSwitchStates(value);

		/// <inheritdoc/>
		internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);

		#endregion
	}
}
