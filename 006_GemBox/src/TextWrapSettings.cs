/*
 * Converts between a TextWrappingStyle plus WrapTextType pair and four stored values: mode, side,
 * overlap flag and wrap kind. The second constructor encodes a style and type. SplitToStyleAndType
 * decodes them: it first tests the mode shared by BehindText and InFrontOfText, then the
 * top-and-bottom mode. Otherwise it reads the mode as a wrap side and picks Square, Tight or
 * Through from the overlap flag and wrap kind. All fields are readonly and set only at
 * construction.
 */
using GemBox.Document;

internal struct TextWrapSettings
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string? side;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string? mode;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool? allowOverlap;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string? wrapKind;

	public TextWrapSettings(string? mode, string? side, bool? allowOverlap, string? wrapKind)
	{
		this.mode = mode;
		this.side = side;
		this.allowOverlap = allowOverlap;
		this.wrapKind = wrapKind;
	}

	public TextWrapSettings(TextWrappingStyle style, WrapTextType wrapText)
	{
		// Fields start as an empty mode and nulls, so a style outside the listed cases keeps an
		// empty mode and null side, overlap and wrap kind.
		mode = string.Empty;
		side = null;
		allowOverlap = null;
		wrapKind = null;
		switch (style)
		{
		case TextWrappingStyle.Square:
			// Square, Tight and Through share the mode from ToModeName and differ only in overlap
			// and wrap kind; an unlisted WrapTextType gives a null mode.
			mode = ToModeName(wrapText);
			allowOverlap = false;
			break;
		case TextWrappingStyle.Tight:
			mode = ToModeName(wrapText);
			allowOverlap = true;
			wrapKind = ResourceStrings.GetString(-1865409253);
			break;
		case TextWrappingStyle.Through:
			mode = ToModeName(wrapText);
			allowOverlap = true;
			wrapKind = ResourceStrings.GetString(-1865192002);
			break;
		case TextWrappingStyle.TopAndBottom:
			mode = ResourceStrings.GetString(-1865193199);
			break;
		case TextWrappingStyle.BehindText:
			mode = ResourceStrings.GetString(-1864960465);
			side = ResourceStrings.GetString(-1865343571);
			break;
		case TextWrappingStyle.InFrontOfText:
			mode = ResourceStrings.GetString(-1864960465);
			side = ResourceStrings.GetString(-1864960483);
			break;
		}
	}

	public readonly string? GetSide()
	{
		return side;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly string? Mode
	{
		get
		{
			return mode;
		}
	}

	public readonly bool? GetAllowOverlap()
	{
		return allowOverlap;
	}

	public readonly string? GetWrapKind()
	{
		return wrapKind;
	}

	public void SplitToStyleAndType(out TextWrappingStyle style, out WrapTextType wrapText)
	{
		if (Mode == ResourceStrings.GetString(-1864960465))
		{
			wrapText = WrapTextType.Both;
			string? text = GetSide();
			// BehindText is chosen only when side matches its string; any other side, null
			// included, decodes as InFrontOfText.
			if (text == ResourceStrings.GetString(-1865343571))
			{
				style = TextWrappingStyle.BehindText;
			}
			else
			{
				style = TextWrappingStyle.InFrontOfText;
			}
		}
		else if (Mode == ResourceStrings.GetString(-1865193199))
		{
			wrapText = WrapTextType.Both;
			style = TextWrappingStyle.TopAndBottom;
		}
		else
		{
			string? text = Mode;
			if (text == ResourceStrings.GetString(-1865406415))
			{
				wrapText = WrapTextType.Left;
			}
			else if (text == ResourceStrings.GetString(-1865406365))
			{
				wrapText = WrapTextType.Right;
			}
			else if (text == ResourceStrings.GetString(-1864960387))
			{
				wrapText = WrapTextType.Largest;
			}
			else
			{
				wrapText = WrapTextType.Both;
			}
			// Only an explicit false means Square. A null or true overlap falls through, and any
			// wrap kind other than the Tight string, null included, gives Through.
			if (GetAllowOverlap() == false)
			{
				style = TextWrappingStyle.Square;
				return;
			}
			text = GetWrapKind();
			if (text == ResourceStrings.GetString(-1865409253))
			{
				style = TextWrappingStyle.Tight;
			}
			else
			{
				style = TextWrappingStyle.Through;
			}
		}
	}

	private static string? ToModeName(WrapTextType wrapText)
	{
		switch (wrapText)
		{
		case WrapTextType.Both:
			return ResourceStrings.GetString(-1864960500);
		case WrapTextType.Left:
			return ResourceStrings.GetString(-1865406415);
		case WrapTextType.Right:
			return ResourceStrings.GetString(-1865406365);
		case WrapTextType.Largest:
			return ResourceStrings.GetString(-1864960401);
		default:
			return null;
		}
	}
}
