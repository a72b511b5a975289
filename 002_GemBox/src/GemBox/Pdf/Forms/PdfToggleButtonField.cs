/*
 * Base for check box and radio button fields; the checked state is held as the widget's appearance
 * state, and states map to export values. Checked compares the appearance's current on state with
 * its State, and setting it applies either that on state or Off through ApplyState. Value and
 * GetCurrentValue turn a state into an export value through the optional options array, where a
 * numeric state name indexes the array. The appearance object is created on first use and cached
 * per field.
 */
using System.Collections.Generic;
using System.Globalization;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	public abstract partial class PdfToggleButtonField : PdfField
	{
		/// <summary>
		/// Options array entry; GetInheritableKeys yields it in addition to the base keys.
		/// </summary>
		internal readonly static PdfEntryDescriptor OptionsEntry =
			new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149826), PdfObjectType2.Array, 440, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

		/// <summary>
		/// Describes each options array element as a required string; GetStateValue resolves items
		/// with it.
		/// </summary>
		internal readonly static ArrayElementInfo ExportValueEntry =
			new ArrayElementInfo(PdfObjectType2.String, 440, PdfRequirement.Required, default(PdfRequirement?));

		private PdfToggleButtonAppearance appearance;

		private protected PdfToggleButtonField(PdfDictionary dictionary) : base(dictionary)
		{
		}

		private protected override void InitializeWidget(PdfRectangle bounds)
		{
			base.InitializeWidget(bounds);

			// The field type is set to button after the base widget setup.
			this.SetFieldType(FormFieldType.Button);
		}

		/// <summary>
		/// Gets appearance data.
		/// </summary>
		public PdfToggleButtonAppearance Appearance =>
			this.appearance ?? (this.appearance = new PdfToggleButtonAppearance(this));

		private protected sealed override PdfAppearance GetAppearance() =>
			this.Appearance;

		private protected sealed override object ValueObject
		{
			get => this.Value;
			set => this.SetCurrentValue(value != null ? PdfString.Create((string)value) : null);
		}

		/// <summary>
		/// Gets the value of a toggle button field.
		/// </summary>
		public string Value => this.GetStateValue(new PdfAppearanceState(base.ValueObject as PdfName))?.ToString();

		/// <summary>
		/// Gets or sets a value indicating whether the button is checked.
		/// </summary>
		public bool Checked
		{
			// True when the first non-off normal state equals the appearance's State.
			get => this.Appearance.CurrentState() == this.Appearance.State;
			set
			{
				// ShouldSetChecked returns true when the value already matches, so an unchanged
				// value does nothing. Checking applies the existing on state, and unchecking
				// applies Off.
				if (!this.ShouldSetChecked(value))
					this.ApplyState(value ? this.Appearance.CurrentState() : PdfAppearanceState.Off);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field is required.
		/// </summary>
		public bool Required
		{
			get => EnumFlags.HasFlag(this.GetFieldFlags(), FieldFlag.Required);
			set => this.SetFieldFlags(EnumFlags.SetFlag(this.GetFieldFlags(), FieldFlag.Required, value));
		}

		internal PdfArray GetOptionsArray()
		{
			return (PdfArray)this.FindEntry(OptionsEntry);
		}

		internal void SetOptionsArray(PdfArray value)
		{
			this.GetWritableDictionary().SetEntry(OptionsEntry, value?.GetWritable(false));
		}

		internal PdfBasicValue GetCurrentValue()
		{
			return this.GetStateValue(this.Appearance.CurrentState());
		}

		internal void SetCurrentValue(PdfBasicValue value)
		{
			this.ApplyValue(value);
		}

		private protected virtual bool ShouldSetChecked(bool checkedValue)
		{
			return checkedValue == this.Checked;
		}

		/// <summary>
		/// Without an options array, the state name is the value. Example: state name 1 with a
		/// three-item array whose item 1 is a string returns that string, while state 5, a
		/// non-numeric name or a non-string item falls back to the state name.
		/// </summary>
		private PdfBasicValue GetStateValue(PdfAppearanceState state)
		{
			// The off state doesn't have an option value.
			if (state.IsOffState())
				return null;

			var options = this.GetOptionsArray();
			if (options == null)
				return state.StateName;

			if (int.TryParse(state.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int stateIndex) &&
				stateIndex >= 0 && stateIndex < options.Count && options.ResolveItem(stateIndex, ExportValueEntry) is PdfString optionValue)
			{
				return optionValue;
			}

			// Option value for a valid state might be missing.
			return state.StateName;
		}

		private protected override IEnumerable<PdfEntryDescriptor> GetInheritableKeys()
		{
			foreach (var item in base.GetInheritableKeys())
				yield return item;
			yield return OptionsEntry;
		}

		internal override void OnCopyCompleted(PdfField field)
		{
			base.OnCopyCompleted(field);
			this.CopyFrom((PdfToggleButtonField)field);
		}

		private void CopyFrom(PdfToggleButtonField field)
		{
			// The value is copied before Checked, so the source's checked state is applied last.
			this.SetCurrentValue(field.GetCurrentValue());
			this.Checked = field.Checked;
		}
	}
}
