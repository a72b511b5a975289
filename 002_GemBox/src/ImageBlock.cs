/*
 * Holds an image's dimensions, component bit depth and optional color-space bytes, with a text
 * form for inspection.
 */
#nullable enable

internal class ImageBlock
{
	public int Rows;
	public int Columns;

	public int BitsPerComponent;
	public byte[]? ColorSpaceValues;

	public ImageBlock() { }

	public ImageBlock(int width, int height, int bitsPerComponent, byte[]? colorSpaceValues)
	{
		this.Columns = width;
		this.Rows = height;
		this.BitsPerComponent = bitsPerComponent;
		this.ColorSpaceValues = colorSpaceValues;
	}

	public override string ToString()
	{
		// Joins resolved resource strings with the column, row and bit counts and the color-space
		// byte count, or another resolved string when none is set.
		return ResourceStrings.ResolveString(1898354918) + this.Columns + ResourceStrings.ResolveString(1898354975) + this.Rows + ResourceStrings.ResolveString(1898354962) + this.BitsPerComponent + ResourceStrings.ResolveString(1898355004) + (this.ColorSpaceValues == null ? ResourceStrings.ResolveString(1898354985) : this.ColorSpaceValues.Length.ToString());
	}
}
