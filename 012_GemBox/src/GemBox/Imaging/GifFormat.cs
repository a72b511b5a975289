/*
 * Provides one shared GIF format object that ties the GIF metadata types to the base format and
 * reports the Gif file format kind.
 */
using GemBox.Imaging.Gif;

namespace GemBox.Imaging;

internal sealed class GifFormat : ImageFormatBase<GifMetadata, GifFrameMetadata>
{
	private static readonly GifFormat instance = new GifFormat();

	public override ImageFileFormat Format
	{
		get
		{
			return ImageFileFormat.Gif;
		}
	}

	public override string FormatName
	{
		get
		{
			return StringTable.GetString(-1673232108);
		}
	}

	public static GifFormat GetInstance()
	{
		return instance;
	}
}
