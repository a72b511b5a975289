/*
 * Stores a frame's kind, size, offset and level in public fields and formats them as one line of
 * text built from resource strings.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class FrameInfo
{
	public int Kind;

	public int Width;

	public int Height;

	public int OffsetX;

	public int OffsetY;

	public int Level;

	public FrameInfo(int kind, int width, int height, int offsetX, int offsetY, int level)
	{
		Kind = kind;
		Width = width;
		Height = height;
		OffsetX = offsetX;
		OffsetY = offsetY;
		Level = level;
	}

	public override string ToString()
	{
		string text = ResourceStrings.GetString(-1865195011);
		// Kinds 3 and 4 share one resource string. Any kind outside 0 to 4 makes ToString throw
		// InvalidOperationException, so such a frame cannot be printed.
		switch (Kind)
		{
			case 0:
				text += ResourceStrings.GetString(-1865195040);
				break;
			case 1:
				text += ResourceStrings.GetString(-1865195054);
				break;
			case 2:
				text += ResourceStrings.GetString(-1865195066);
				break;
			case 3:
			case 4:
				text += ResourceStrings.GetString(-1865195466);
				break;
			default:
				throw new InvalidOperationException(ResourceStrings.GetString(-1865195483));
		}
		// Size and offset are each written as two numbers between the same pair of separator
		// strings, and the level is appended last.
		text = text + ResourceStrings.GetString(-1865195514) + Width.ToString() + ResourceStrings.GetString(-1865220544) + Height.ToString() + ResourceStrings.GetString(-1865244128);
		text = text + ResourceStrings.GetString(-1865195512) + OffsetX.ToString() + ResourceStrings.GetString(-1865220544) + OffsetY.ToString() + ResourceStrings.GetString(-1865244128);
		return text + ResourceStrings.GetString(-1865195397) + Level;
	}
}
