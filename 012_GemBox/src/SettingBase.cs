/*
 * Abstract holder of public image-setting fields whose ToString prints them as labelled pairs.
 * Derived types supply the kind code and a value through GetKind, GetValue and SetValue.
 */
#nullable disable

#pragma warning disable CA1045, CA1806

#region class SettingBase

internal abstract class SettingBase
{
	public int Left;

	public int Top;

	public int Bottom;

	public int Right;

	public CurveSegment Source;

	public int Offset;

	public int Length;

	public int Stride;

	public int Padding;

	public int Delay;

	public int Repeat;

	public int Priority;

	/// <summary>
	/// Zoom, Ratio and Factor start at 1; the other numbers start at 0, and Source starts at null.
	/// </summary>
	public float Zoom = 1;

	public double Ratio = 1;

	public double Factor = 1;

	/// <summary>
	/// Initializes a new instance.
	/// </summary>
	protected SettingBase()
	{
	}

	/// <summary>
	/// Converts entry to a string representation.
	/// </summary>
	/// <returns><see cref="string"/> representation.</returns>
	public override string ToString()
	{
		string fileName = string.Empty;

		// Kinds 0, 1, 3 and 4 get a format name; any other kind, 2 included, prints an empty
		// ImageFormat.
		switch (this.GetKind())
		{
			case 0: fileName = "Bitmap"; break;
			case 1: fileName = "Icon"; break;
			case 3: fileName = "Metafile"; break;
			case 4: fileName = "Picture"; break;
		}

		// Fields are printed in this fixed order: Right and Bottom get a "bit" suffix, and Repeat
		// and Priority are joined by a colon.
		return
			$"Width={this.Left}" +
			$", Height={this.Top}" +
			$", ColorDepth={this.Right}bit" +
			$", BitDepth={this.Bottom}bit" +
			$", Interlaced={this.Offset}" +
			$", Progressive={this.Length}" +
			$", PixelX={this.Stride}" +
			$", PixelY={this.Padding}" +
			$", Scale={this.Zoom}" +
			$", Gamma={this.Ratio}" +
			$", PixelWidth={this.Factor}" +
			$", ImageFormat={fileName}" +
			$", FrameCount={this.Delay}" +
			$", Page={this.Repeat}:{this.Priority}";
	}

	public abstract int GetKind();

	public abstract object GetValue();

	public abstract void SetValue(object value);
}

#endregion
