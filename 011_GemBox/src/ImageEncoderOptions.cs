/*
 * Holds three optional encoder settings, with null meaning unset, and hands itself to a new
 * ImageEncoderCore on every encode call together with the configuration taken from the image. A
 * new core is built per call, so encodes share no state beyond these fields, and a setting changed
 * between calls takes effect on the next one. Each getter and setter pair works on one field,
 * whatever its name says.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ImageEncoderOptions : ImageEncoderBase, INullableSource
{
	/// <summary>
	/// Read by GetOptionalFill and written by SetColorType.
	/// </summary>
	private DataEncoding? encoding;

	/// <summary>
	/// Read by GetOptionalLine and written by SetBitDepth.
	/// </summary>
	private ColorMode? colorMode;

	/// <summary>
	/// Read by GetOptionalShape and written by SetQuantizer.
	/// </summary>
	private SampleSize? sampleSize;

	public DataEncoding? GetOptionalFill() => encoding;

	public void SetColorType(DataEncoding? value) => encoding = value;

	public ColorMode? GetOptionalLine() => colorMode;

	public void SetBitDepth(ColorMode? value) => colorMode = value;

	public SampleSize? GetOptionalShape() => sampleSize;

	public void SetQuantizer(SampleSize? value) => sampleSize = value;

	#region Encoding

	public void Encode<TPixel>(Canvas3<TPixel> image, Stream stream)
		where TPixel : unmanaged, IPixel<TPixel> =>
		EncoderUtilities.Encode(new ImageEncoderCore(RenderScheduler.GetConfiguration(image), this), image, stream);

	public Task EncodeAsync<TPixel>(Canvas3<TPixel> image, Stream stream, CancellationToken cancellationToken)
		where TPixel : unmanaged, IPixel<TPixel> =>
		EncoderUtilities.EncodeAsync(new ImageEncoderCore(RenderScheduler.GetConfiguration(image), this), image, stream, cancellationToken);

	#endregion
}
