/*
 * Backs every variable-text field with one lazily created appearance, stores the default-style and
 * rich-text entries in the field dictionary, and redraws appearances. UpdateAppearances redraws
 * either the whole unison group or only this field. When the RadiosInUnison flag is set, the
 * appearance writes the rich text and default style back through SetRichText and SetDefaultStyle.
 * CopyFrom carries those two entries and the flag across from another field.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a base class for all variable text fields.
	/// </summary>
	public abstract class PdfVariableTextField : PdfField
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfVariableTextAppearance appearance;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal abstract string ValueText { get; set; }

		#region Constructor

		internal PdfVariableTextField(PdfDictionary dictionary) : base(dictionary)
		{ }

		#endregion

		#region Entries

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntry defaultStyleEntry = new PdfDictionaryEntry(StringResources.Get(977153827), PdfEntryType.String, 442, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntry richTextEntry = new PdfDictionaryEntry(StringResources.Get(976859239), PdfEntryType.StringOrStream, 443, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));

		/// <summary>
		/// A null result means no length limit. The appearance code also skips truncation and comb
		/// layout when the value is null or not positive.
		/// </summary>
		internal virtual int? GetMaxTextLength()
		{
			return null;
		}

		internal virtual void SetMaxTextLength(int? value) => throw new NotSupportedException();

		#endregion

		#region Properties

		/// <summary>
		/// Gets the variable text appearance of the field.
		/// </summary>
		public PdfVariableTextAppearance Appearance => appearance ?? (appearance = new PdfVariableTextAppearance(this));

		// Override.
		private protected override PdfAppearance GetAppearance() => Appearance;

		private PdfBasicObject GetDefaultStyleObject()
		{
			return PdfEntryReader.Get(FieldDictionary, defaultStyleEntry);
		}

		private void SetDefaultStyleObject(PdfBasicObject value)
		{
			FieldDictionary.SetEntry(defaultStyleEntry, value);
		}

		internal string GetDefaultStyle()
		{
			// Returns null when the entry is absent; otherwise it returns the stored object's
			// string form.
			return GetDefaultStyleObject()?.ToString();
		}

		internal void SetDefaultStyle(string value)
		{
			SetDefaultStyleObject(value != null ? PdfString.ReturnValue(value) : null);
		}

		private PdfBasicObject GetRichTextObject()
		{
			return PdfEntryReader.Get(FieldDictionary, richTextEntry);
		}

		private void SetRichTextObject(PdfBasicObject value)
		{
			FieldDictionary.SetEntry(richTextEntry, value);
		}

		internal string GetRichText()
		{
			return PdfSupportMethods.ToNetString(GetRichTextObject());
		}

		internal void SetRichText(string value)
		{
			SetRichTextObject(value != null ? PdfSupportMethods.ToPdfString(value, null, 256) : null);
		}

		#endregion

		#region Methods

		private protected void UpdateAppearances()
		{
			// In unison, every variable-text field of the group is redrawn so that each shows the
			// shared value. Passing true lets UpdateAppearance exit early with SetContent(false)
			// when IsRadioSelected holds.
			if (this.IsInUnison())
			{
				foreach (var item in GetUnisonGroup().GetFields())
				{
					if (item is PdfVariableTextField variableTextField)
					{
						variableTextField.Appearance.UpdateAppearance(true);
					}
				}
			}
			else
			{
				Appearance.UpdateAppearance(true);
			}
		}

		// Override.
		internal override void CopyFrom(PdfField other)
		{
			base.CopyFrom(other);

			// The flag, default style and rich text are copied only as a set, and only when the
			// source has the flag.
			if (other.GetFieldFlags().Has(PdfFieldFlags.RadiosInUnison))
			{
				SetFieldFlags(GetFieldFlags().With(PdfFieldFlags.RadiosInUnison, true));

				// The cast throws InvalidCastException if the flagged source is not a
				// variable-text field.
				var variableTextField = (PdfVariableTextField)other;
				SetDefaultStyleObject(variableTextField.GetDefaultStyleObject());
				// Only the rich text object is passed through Clone; the default style object is
				// assigned as read.
				SetRichTextObject(PdfSupportMethods.Clone(variableTextField.GetRichTextObject()));
			}
		}

		#endregion
	}
}
