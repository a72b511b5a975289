/*
 * A PDF text form field backed by a field dictionary. Its current and default values are stored as
 * byte strings and read back through DecodeText, which also accepts stream objects. Each flag
 * accessor tests or toggles one bit of the field flags, and several setters call bkpe().bfcu()
 * after a change. Maximum length and comb length share the single numeric key csfv, and the Comb
 * flag decides which getter reports it. The static constructor registers a factory that wraps
 * existing dictionaries as TextControl.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed partial class TextControl : gpl
{
	static TextControl()
	{
		// Descriptor for the one optional numeric key shared by maximum length and comb length.
		// ChildFields appends it, so it is looked up as an inheritable value.
		csfv = new PdfKeyDescriptor(ResourceStrings.GetString(-1864718876), PdfObjectType2.Number, 443, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		DataSource2.bnmd(TypeFactory.axri<TextControl>(dictionary => new TextControl(dictionary)));
	}

	internal TextControl(PdfDictionary dictionary) : base(dictionary)
	{
	}

	internal static TextControl CreateField(BoundingBox2 bounds)
	{
		// Builds a new field on an empty dictionary. The override below then sets the field type
		// to Text after the base initialization.
		TextControl textControl = new TextControl(PdfDictionary.Create());
		textControl.__n261a26a857acbe9fc60148c4(bounds);
		return textControl;
	}

	private protected override void __n261a26a857acbe9fc60148c4(BoundingBox2 bounds)
	{
		base.__n261a26a857acbe9fc60148c4(bounds);
		SetFieldType(FormFieldType.Text);
	}

	[SpecialName]
	public override ControlKind GetFieldType()
	{
		return ControlKind.Text;
	}

	[SpecialName]
	private protected override object GetValueObject()
	{
		return GetText();
	}

	[SpecialName]
	private protected override void SetValueObject(object value)
	{
		SetText((string)value);
	}

	public string GetText()
	{
		return TextControl.DecodeText((Operand)base.ValueObject);
	}

	public void SetText(string value)
	{
		// String comparison treats null and "" as different. A real change rewrites the value and
		// calls bkpn, while the same text does nothing.
		if (value != this.GetText())
		{
			base.ValueObject = ByteSequence.FromNullable(value);
			this.bkpn();
		}
	}

	private protected override object RawValue
	{
		get
		{
			return base.GetDefaultValueObject();
		}
		set
		{
			base.SetDefaultValueObject(value);
		}
	}

	internal string GetSavedText()
	{
		return TextControl.DecodeText((Operand)base.GetDefaultValueObject());
	}

	internal void SetSavedText(string value)
	{
		if (value != this.GetSavedText())
		{
			base.SetDefaultValueObject(ByteSequence.FromNullable(value));
			// Changing the default value calls bkpn only when there is no current value.
			if (this.GetText() == null)
			{
				this.bkpn();
			}
		}
	}

	public bool IsRequired()
	{
		return EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Required);
	}

	public void SetRequired(bool value)
	{
		this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Required, value));
	}

	internal override string Content
	{
		get
		{
			return this.GetText();
		}
		set
		{
			// Unlike SetText, this setter skips the equality check and does not call bkpn.
			base.ValueObject = ByteSequence.FromNullable(value);
		}
	}

	private static string DecodeText(Operand value)
	{
		// Tried in order: a byte string converts directly. A stream is fully read in decoded form
		// and reinterpreted as a literal byte string. Null gives null, and any other operand uses
		// its own ToString.
		ByteSequence sequence = value as ByteSequence;
		if (sequence != null)
		{
			return sequence.ToString();
		}
		DecodeContext2 context = value as DecodeContext2;
		if (context != null)
		{
			string result;
			using (Stream stream = context.cwct(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default))
			{
				result = ByteSequence.FromSegment(StringEncodingKind.Literal, new ByteSlice(StreamExtensions3.AsMemoryStream(stream, true).ToArray())).ToString();
			}
			return result;
		}
		if (value == null)
		{
			return null;
		}
		return value.ToString();
	}

	public bool IsFileSelect()
	{
		return EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.FileSelect);
	}

	public void SetFileSelect(bool value)
	{
		if (this.IsFileSelect() != value)
		{
			this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.FileSelect, value));
		}
	}

	public bool IsPassword()
	{
		return EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Password);
	}

	public void SetPassword(bool value)
	{
		if (this.IsPassword() != value)
		{
			this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Password, value));
			this.bkpe().bfcu();
		}
	}

	public bool IsSpellCheckEnabled()
	{
		// The stored flag is negative, so spell checking counts as enabled while DoNotSpellCheck
		// is clear. The setter stores the inverse of value.
		return !EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.DoNotSpellCheck);
	}

	public void SetSpellCheckEnabled(bool value)
	{
		if (this.IsSpellCheckEnabled() != value)
		{
			this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.DoNotSpellCheck, !value));
		}
	}

	public bool IsMultiline()
	{
		return EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Multiline);
	}

	public void SetMultiline(bool value)
	{
		if (this.IsMultiline() != value)
		{
			this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Multiline, value));
			this.bkpe().bfcu();
		}
	}

	public bool IsScrollEnabled()
	{
		// Same inversion as spell check: scrolling is enabled while DoNotScroll is clear.
		return !EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.DoNotScroll);
	}

	public void SetScrollEnabled(bool value)
	{
		if (this.IsScrollEnabled() != value)
		{
			this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.DoNotScroll, !value));
			this.bkpe().bfcu();
		}
	}

	public bool IsRadiosInUnison()
	{
		return EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.RadiosInUnison);
	}

	public void SetRadiosInUnison(bool value)
	{
		if (this.IsRadiosInUnison() != value)
		{
			this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.RadiosInUnison, value));
			this.bkpe().bfcu();
		}
	}

	public int? GetMaxLength()
	{
		// The shared key counts as maximum length only while Comb is clear. With Comb set and the
		// key at 10, this returns null and GetCombLength returns 10.
		if (!EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Comb))
		{
			return this.ReadIntValue();
		}
		return null;
	}

	public void SetMaxLength(int? value)
	{
		int? current = this.GetMaxLength();
		int? requested = value;
		// Expanded nullable comparison: null versus 0 counts as a change, as do two different
		// numbers.
		if (current.GetValueOrDefault() != requested.GetValueOrDefault() || current.HasValue != requested.HasValue)
		{
			if (value != null)
			{
				// Clearing Comb first makes the shared key read back as maximum length.
				this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Comb, false));
				this.WriteIntValue(value);
			}
			else if (!EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Comb))
			{
				// Removes the key only when it serves as maximum length, so a comb length is never
				// erased here.
				this.WriteIntValue(null);
			}
			this.bkpe().bfcu();
		}
	}

	public int? GetCombLength()
	{
		if (EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Comb))
		{
			return this.ReadIntValue();
		}
		return null;
	}

	public void SetCombLength(int? value)
	{
		int? current = this.GetCombLength();
		int? requested = value;
		if (current.GetValueOrDefault() != requested.GetValueOrDefault() || current.HasValue != requested.HasValue)
		{
			if (value != null)
			{
				// Comb length cannot be combined with multiline, password or file-select fields.
				// The exception is thrown before any flag or key is written.
				if (this.IsMultiline() || this.IsPassword() || this.IsFileSelect())
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1864718889));
				}
				this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Comb, true));
				this.WriteIntValue(value);
			}
			else if (EnumFlagExtensions.HasAllFlags(this.GetFieldFlags(), btk.Comb))
			{
				// Clearing comb length removes both the flag and the shared key.
				this.SetFieldFlags(EnumFlagExtensions.SetFlag(this.GetFieldFlags(), btk.Comb, false));
				this.WriteIntValue(null);
			}
			this.bkpe().bfcu();
		}
	}

	[SpecialName]
	internal override int? ReadIntValue()
	{
		// The key is found through the inherited-value lookup; a missing key yields null.
		CachedNumber number = (CachedNumber)this.FindInheritedValue(TextControl.csfv);
		if (number == null)
		{
			return null;
		}
		return number.GetInt32();
	}

	[SpecialName]
	internal override void WriteIntValue(int? value)
	{
		// Null is passed through as the value; any other number is stored as a CachedNumber.
		this.ResolveDictionary().SetInheritableValue(TextControl.csfv, (value == null) ? null : CachedNumber.FromInt32(value.Value));
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected override IEnumerable<PdfKeyDescriptor> ChildFields
	{
		get
		{
			// The base inheritable keys come first, followed by the shared length key.
			foreach (PdfKeyDescriptor key in base.GetInheritableKeys())
			{
				yield return key;
			}
			yield return TextControl.csfv;
		}
	}

	internal override Annotation CreateWidget(BoundingBox2 bounds)
	{
		// A widget for this field type is a freshly created TextControl with the given bounds.
		return TextControl.CreateField(bounds);
	}

	private void CopyIntValueFrom(TextControl source)
	{
		this.WriteIntValue(source.ReadIntValue());
	}

	internal override void CopyFrom(FormFieldBase source)
	{
		// Copies the base field data first and then the shared length key. The cast requires the
		// source to be a TextControl.
		base.__n61d1acef7fe85ba45c166b5f(source);
		this.CopyIntValueFrom((TextControl)source);
	}
}
