using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Toggle button field in which the Radio flag marks its widgets as one exclusive group.
	/// </summary>
	public sealed class PdfRadioButtonField : PdfToggleButtonField
	{
		static PdfRadioButtonField()
		{
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary(dictionary => new PdfRadioButtonField(dictionary)));
		}

		internal PdfRadioButtonField(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static PdfRadioButtonField CreateRadioButton(PdfRectangle bounds)
		{
			var radioButtonField = new PdfRadioButtonField(PdfDictionary.Create());
			radioButtonField.InitializeWidget(bounds);

			return radioButtonField;
		}

		private protected override void InitializeWidget(PdfRectangle bounds)
		{
			base.InitializeWidget(bounds);
			SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Radio, true));
			// New radio groups are created so that clicking the selected button does not turn the
			// group off.
			SetNoToggleToOff(true);
		}

		public override PdfFieldType FieldType => PdfFieldType.RadioButton;

		/// <summary>
		/// Gets or sets the on state of the radio button field.
		/// </summary>
		/// <exception cref="System.ArgumentException">Argument is <see langword="null" /> or contains no characters.</exception>
		public string Choice
		{
			get
			{
				return GetCurrentValue()?.ToString();
			}
			[param: DisallowNull]
			set
			{
				// An empty name cannot be a valid on state, so null and empty are both rejected.
				if (string.IsNullOrEmpty(value))
					throw new System.ArgumentException(ResourceStrings.ResolveString(1898153510));

				if (value != Choice)
					SetCurrentValue(PdfName.Create(value));
			}
		}

		/// <summary>
		/// Gets or sets a value specifying whether all radio buttons that have same on state value
		/// should be turned on and off in unison as a group; that is, selecting one automatically selects all others.
		/// </summary>
		public bool SelectedInUnison
		{
			get
			{
				return EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.RadiosInUnison);
			}
			set
			{
				if (SelectedInUnison != value)
				{
					SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.RadiosInUnison, value));

					// Reapplies the current choice so widget states match the new unison rule.
					SetValueByChoice(GetCurrentValue());
				}
			}
		}

		private protected override bool IsToggleEnabled()
		{
			// In unison mode, buttons sharing an on state switch together, so individual toggling
			// is disabled.
			return !SelectedInUnison;
		}

		internal bool IsNoToggleToOff()
		{
			return EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.NoToggleToOff);
		}

		internal void SetNoToggleToOff(bool value)
		{
			SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.NoToggleToOff, value));
		}

		private protected override bool ShouldSetChecked(bool notify)
		{
			// When NoToggleToOff is set and no notification is requested, checking is always
			// allowed; otherwise the base rule decides.
			if (!IsNoToggleToOff() || notify)
				return base.ShouldSetChecked(notify);

			return true;
		}

		internal override PdfAnnotation CreateWidget(PdfRectangle bounds)
		{
			return CreateRadioButton(bounds);
		}
	}
}
