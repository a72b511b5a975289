/*
 * Wraps a single ContentTransferEncoding value as an editable header part.
 */
using System;

internal sealed class EnumSetting : EditableTextBase
{
	#region Fields

	private ContentTransferEncoding value;

	#endregion

	#region EnumSetting(AddressHeader)

	public EnumSetting(AddressHeader prototype) : base(false, prototype) { }

	#endregion

	#region EnumSetting(ContentTransferEncoding)

	public EnumSetting(ContentTransferEncoding value) : base(false, null)
	{
		this.value = value;
	}

	#endregion

	#region GetValue

	public ContentTransferEncoding GetValue()
	{
		return this.value;
	}

	#endregion

	#region SetValue

	public void SetValue(ContentTransferEncoding value)
	{
		// SetValue refuses the enum's default value and, when content is attached, reformats the
		// header text at once with that content's options; AssignValue stores any value and skips
		// both steps.
		if (value == default(ContentTransferEncoding))
			throw new ArgumentException(ResourceStrings.GetString(-1865053163), ResourceStrings.GetString(-1865053076));

		this.value = value;
		if (this.GetContent() != null)
			this.ApplyText(MimeHeaderCodec.FormatField(this, this.GetContent().GetOptions()));
	}

	#endregion

	#region AssignValue

	public void AssignValue(ContentTransferEncoding value)
	{
		this.value = value;
	}

	#endregion
}
