/*
 * Keeps an acd of strings compared with OrdinalIgnoreCase; OnValuesChanged, handed to it in the
 * constructor, sets the header body to the buffer's ToString text.
 */
using GemBox.Email.Mime;
using System;

internal sealed class HeaderValueField : HeaderEditor
{
	private readonly acd<string> values = new acd<string>(StringComparer.OrdinalIgnoreCase);

	public HeaderValueField(Header header)
		: base(false, header)
	{
		values.gol(OnValuesChanged);
	}

	public acd<string> GetValueBuffer()
	{
		return values;
	}

	private void OnValuesChanged(object sender, EventArgs e)
	{
		SetBody(values.ToString());
	}
}
