/*
 * Stores the field's value and default value as entries of its PDF dictionary and keeps one lazily
 * created appearance object that redraws the field from that value. RefreshAppearances triggers a
 * forced redraw of this field or, when UsesParentName is true, of every variable-text field among
 * its tree's descendants. CopyFieldValues copies the RadiosInUnison flag and both stored values
 * from a source field, but only when the source has that flag set.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents field whose value can be edited, and whose visual appearance is generated.
	/// </summary>
	public abstract class PdfVariableTextField : PdfField
	{
		#region Fields

		private PdfVariableTextAppearance _appearance;

		#endregion

		#region Constructor

		internal PdfVariableTextField(PdfDictionary dictionary)
			: base(dictionary)
		{}

		#endregion

		#region Internal Static Constructor

		static PdfVariableTextField()
		{
			// Both descriptors are built once here and shared by every instance; the value entry
			// accepts only a string, while the default value entry accepts a string or a stream.
			ValueEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898168161), PdfObjectType2.String, 442, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);
			DefaultValueEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898126505), PdfObjectType2.String | PdfObjectType2.Stream, 443, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);
		}

		#endregion

		#region MaxLength (PdfVariableTextField)

		/// <summary>
		/// Null means no character limit, so the appearance skips truncation, comb cells and comb
		/// spacing.
		/// </summary>
		internal virtual int? GetMaxLength()
		{
			return null;
		}

		/// <summary>
		/// Setting a limit is only possible on a type that overrides this method.
		/// </summary>
		internal virtual void SetMaxLength(int? value)
		{
			throw new System.NotSupportedException();
		}

		#endregion

		#region Appearance (PdfVariableTextField)

		/// <summary>
		/// Gets <see cref="PdfVariableTextAppearance"/> that represents appearance of this field.
		/// </summary>
		public PdfVariableTextAppearance Appearance
		{
			// Created on first access and cached, so every caller shares one appearance and its
			// line-height and decoration settings.
			get { return _appearance ?? (_appearance = new PdfVariableTextAppearance(this)); }
		}

		#endregion

		#region GetAppearance (PdfVariableTextField)

		private protected override PdfAppearance GetAppearance()
		{
			return Appearance;
		}

		#endregion

		#region Value

		private PdfBasicObject GetValueObject()
		{
			return PdfObjectExtensions3.GetDictionaryEntry(Dictionary, ValueEntry);
		}

		private void SetValueObject(PdfBasicObject value)
		{
			Dictionary.SetEntry(ValueEntry, value);
		}

		internal string GetValue()
		{
			// Returns null when the value entry is absent; otherwise the text of the stored
			// object.
			return GetValueObject()?.ToString();
		}

		internal void SetValue(string value)
		{
			SetValueObject(PdfString.Create(value));
		}

		#endregion

		#region DefaultValue

		private PdfBasicObject GetDefaultValueObject()
		{
			return PdfObjectExtensions3.GetDictionaryEntry(Dictionary, DefaultValueEntry);
		}

		private void SetDefaultValueObject(PdfBasicObject value)
		{
			Dictionary.SetEntry(DefaultValueEntry, value);
		}

		internal string GetDefaultValue()
		{
			return PdfExtensions.ToText(GetDefaultValueObject());
		}

		internal void SetDefaultValue(string value)
		{
			// Null is passed through to SetEntry unconverted instead of being turned into a PDF
			// object.
			SetDefaultValueObject(value != null ? PdfExtensions.ToPdfObject(value, null, 256) : null);
		}

		#endregion

		#region RefreshAppearances

		private protected void RefreshAppearances()
		{
			// Fields sharing a parent name are redrawn together; RenderContent(true) only clears
			// the regeneration flag and returns when that flag is already set.
			if (UsesParentName())
			{
				foreach (IOperationState descendant in GetTree().GetDescendants())
				{
					var field = descendant as PdfVariableTextField;
					if (field != null)
					{
						field.Appearance.RenderContent(true);
					}
				}
			}
			else
			{
				Appearance.RenderContent(true);
			}
		}

		#endregion

		#region CopyFieldValues

		internal override void CopyFieldValues(PdfField source)
		{
			base.CopyFieldValues(source);

			// Only a source with this flag contributes its flag and stored values; the cast below
			// requires the source to be a PdfVariableTextField.
			if (EnumFlags.IsSet(source.GetFieldFlags(), FieldFlag.RadiosInUnison))
            {
				SetFieldFlags(EnumFlags.Set(GetFieldFlags(), FieldFlag.RadiosInUnison, true));

				var other = (PdfVariableTextField)source;
				SetValueObject(other.GetValueObject());
				// The value object is copied as it is, while the default value goes through
				// Recompress first.
				SetDefaultValueObject(PdfExtensions.Recompress(other.GetDefaultValueObject()));
			}
		}

		#endregion

		#region Static Fields

		/// <summary>
		/// Assigned only in the static constructor above, before any instance can read them.
		/// </summary>
		private static readonly PdfEntryDescriptor ValueEntry, DefaultValueEntry;

		#endregion
	}
}
