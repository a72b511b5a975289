using System;
using System.Collections.Generic;
using System.IO;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	#region PdfTextField

	/// <summary>
	/// Represents a text field - an interactive form field for entering text.
	/// </summary>
	public sealed class PdfTextField : PdfVariableTextField
	{
		#region Constructors

		static PdfTextField()
		{
			// The max-length entry is optional and numeric; a missing entry reads as null.
			MaxLengthEntry = new DictionaryEntryHelper(
				StringTable.Get(976859314), PdfObjectType.Number, 443, PdfVersion.PDF_1_0, PdfFormKeyDisposition.Optional);

			// Registering the factory lets generic object wrapping produce a PdfTextField from a
			// dictionary.
			PdfBasicCollection.RegisterFactory(WrapperFactory.Create<PdfTextField>(d => new PdfTextField(d)));
		}

		internal PdfTextField(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		internal static new PdfTextField Create(PdfRectangle rectangle)
		{
			PdfTextField result = new(PdfDictionary.Create());

			result.Initialize(rectangle);

			return result;
		}

		private protected override void Initialize(PdfRectangle rectangle)
		{
			base.Initialize(rectangle);

			// The field type entry is set after the base setup so the dictionary is marked as a
			// text field.
			SetEntry(FieldTypeName.Text);
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the type of the field.
		/// </summary>		
		public override PdfFieldType FieldType => PdfFieldType.Text;

		[System.Runtime.CompilerServices.SpecialName]
		private protected override object GetValueObject() => Value;

		[System.Runtime.CompilerServices.SpecialName]
		private protected override void SetValueObject(object value) => Value = (string)value;

		/// <summary>
		/// Gets or sets the string value of the text field.
		/// </summary>		
		public string Value
		{
			get => Get((PdfBasicObject)base.RawValue);
			set
			{
				// Assigning an equal string is a no-op, so no change event fires and the raw value
				// is not rewritten.
				if (value != Value)
				{
					base.RawValue = PdfString.Create(value);
					OnValueChanged();
				}
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private protected override object DefaultValueObject
		{
			get => base.GetDefaultValueObject();
			set => base.SetDefaultValueObject(value);
		}

		internal string ValueInternal
		{
			get => Get((PdfBasicObject)base.GetDefaultValueObject());
			set
			{
				if (value != ValueInternal)
				{
					// Writes the default value, not the current one, and raises the change event
					// only while no current value is set, since only then does the visible text
					// follow the default.
					base.SetDefaultValueObject(PdfString.Create(value));

					if (Value == null)
						OnValueChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is mandatory.
		/// </summary>		
		public bool Required
		{
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Required);
			set => SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Required, value));
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal override string DefaultTextInternal
		{
			get => Value;
			set => base.RawValue = PdfString.Create(value);
		}

		private static string Get(PdfBasicObject obj)
		{			
			switch (obj)
			{				
				case PdfString str:
					return str.ToString();
				// A value held as a stream is read fully in decoded form and turned into a literal
				// string; the using disposes the opened stream.
				case PdfStream stream:
				{
					using var writer = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);

					return PdfString.Create(
						PdfStringForm.Literal,
						new ByteArraySegment(StreamHelper.ReadAll(writer, true).ToArray())).ToString();
				}
				case null:
					return null;
				default:
					// Values of other object types fall back to their own string form instead of
					// failing.
					return obj.ToString();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is intended for file selection.
		/// </summary>		
		public bool UsedForFileSelection
		{
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.FileSelect);
			set
			{
				if (UsedForFileSelection != value)
					SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.FileSelect, value));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is intended for entering a secure password that should not be echoed visibly to the screen.
		/// </summary>				
		public bool Password
		{
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Password);
			set
			{
				if (Password != value)
				{
					SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Password, value));

					// Password, multi-line, scroll, rich text and length changes alter how the
					// text is drawn, so the cached appearance is marked stale.
					Appearance.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is intended to be checked for spelling.
		/// </summary>				
		public bool CheckSpelling
		{
			get => !FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.DoNotSpellCheck);
			set
			{
				if (CheckSpelling != value)
					SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.DoNotSpellCheck, !value));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is intended to contain multiple lines of text.
		/// </summary>				
		public bool MultiLine
		{
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Multiline);
			set
			{
				if (MultiLine != value)
				{
					SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Multiline, value));

					Appearance.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is allowed to scroll past the end of the available space if its contents is too long.
		/// </summary>				
		public bool ScrollLongText
		{
			get => !FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.DoNotScroll);
			set
			{
				if (ScrollLongText != value)
				{
					SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.DoNotScroll, !value));

					Appearance.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text field is intended to contain rich text.
		/// </summary>				
		public bool AllowRichTextFormat
		{
			// Rich text is stored under the RadiosInUnison flag value; reading or writing it
			// changes that bit of the field flags.
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.RadiosInUnison);
			set
			{
				if (AllowRichTextFormat != value)
				{
					SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.RadiosInUnison, value));

					Appearance.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters that can be entered into the text field.
		/// </summary>				
		public int? LimitOfCharacters
		{
			// Comb and a plain limit share the same max-length entry; the Comb flag alone decides
			// which property reports it, so this is null whenever Comb is set.
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb) ? null : GetMaxLength();
			set
			{
				if (LimitOfCharacters != value)
				{
					if (value != null)
					{
						// Comb must be cleared before the length is written, or the new value
						// would surface as CombOfCharacters instead of LimitOfCharacters.
						SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb, false));						
						SetMaxLength(value);
					}
					else if (!FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb))
					{
						// Clearing to null removes the max-length entry only when Comb is off, so
						// a comb length is never erased through this property.
						SetMaxLength(null);
					}

					Appearance.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters that can be entered into the text field and the top-level text field of the form is also displayed in the equally divided allocation rectangles.
		/// </summary>				
		public int? CombOfCharacters
		{
			get => FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb) ? GetMaxLength() : null;
			set
			{
				if (CombOfCharacters != value)
				{
					if (value != null)
					{
						// Comb layout is refused for multi-line, password and file-selection
						// fields; set those flags off before assigning a comb count.
						if (MultiLine || Password || UsedForFileSelection)
							throw new InvalidOperationException(StringTable.Get(976859335));
						
						SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb, true));
						
						SetMaxLength(value);
					}
					else if (FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb))
					{
						// Clearing the comb also removes the shared max-length entry, so a field
						// leaves comb mode with no character limit at all.
						SetEntry(FlagHelper.Flag(GetFieldFlags(), PdfFieldFlags.Comb, false));
						
						SetMaxLength(null);
					}
							
					Appearance.Invalidate();
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int? GetMaxLength() => ((PdfInteger)GetEntry(MaxLengthEntry))?.Value;

		[System.Runtime.CompilerServices.SpecialName]
		internal override void SetMaxLength(int? value)
		{
			GetEntries().SetValue(MaxLengthEntry, value != null ? PdfInteger.Create(value.Value) : null);
		}

		#endregion


		#region Methods

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private protected override IEnumerable<DictionaryEntryHelper> EntryDescriptors
		{
			get
			{
				// Base entries come first, followed by the max-length entry specific to text
				// fields.
				foreach (DictionaryEntryHelper entry in base.EntryDescriptors)
					yield return entry;

				yield return MaxLengthEntry;
			}
		}

		internal override PdfAnnotation CreateAnnotation(PdfRectangle rectangle) => Create(rectangle);

		private void CopyMaxLength(PdfTextField source)
		{
			SetMaxLength(source.GetMaxLength());
		}

		internal override void CopyFrom(PdfField source)
		{
			base.CopyFrom(source);
			
			// The cast throws if the source is not a text field; the max length is copied after
			// the base fields so it is not overwritten.
			CopyMaxLength((PdfTextField)source);
		}

		#endregion


		#region Fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly DictionaryEntryHelper MaxLengthEntry;

		#endregion
	}

	#endregion
}
