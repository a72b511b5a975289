/*
 * Walks a non-empty string one character at a time through the base cursor: each Advance moves the
 * position on by one and makes the character there current, or -1 once past the end.
 */
using System;

internal sealed class CharCursor : CursorBase
{
	private readonly string text;

	public CharCursor(string text)
	{
		if (string.IsNullOrEmpty(text))
			throw new ArgumentException(StringTable.GetString(-1060920833), StringTable.GetString(-1060920877));

		SetCurrent(text[0]);
		this.text = text;
	}

	protected override bool Advance()
	{
		if (GetCurrent() >= 0)
		{
			int position = GetPosition();
			SetPosition(position + 1);

			if (GetPosition() < text.Length)
			{
				SetCurrent(text[GetPosition()]);
				return true;
			}

			// Setting -1 makes the guard above fail, so every later call returns false without
			// moving.
			SetCurrent(-1);
		}

		return false;
	}
}
