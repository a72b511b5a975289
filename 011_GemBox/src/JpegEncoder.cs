/*
 * Specialises CodecStreamBase for the Jpeg color format: it forwards every constructor argument to
 * the base unchanged and ignores level and flag changes.
 */
#nullable disable

using System.IO;

internal sealed class JpegEncoder : CodecStreamBase
{
	public JpegEncoder(
		Stream stream,
		MemoryPool pool,
		int stride,
		int numberOfComponents,
		NumericMode mode = NumericMode.None)
		: base(
			stream,
			pool,
			stride,
			numberOfComponents,
			mode)
	{
	}

	public override ColorSettings Format
	{
		get { return ColorSettings.Jpeg; }
	}

	public override void SetLevel(int level)
	{
		// Do nothing here.
	}

	protected override void OnFlagChanged(bool value)
	{
		// Do nothing here.
	}
}
