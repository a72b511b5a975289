/*
 * Reads GIF metadata from GDI+ property items into the codec's metadata objects. The screen reader
 * fills the loop count, background index and global palette, and the delay reader fills the delay
 * of one frame. For a non-GIF source both return true and set nothing. An absent tag leaves its
 * value unset.
 */
using System;
using System.Drawing.Imaging;

internal sealed partial class GdiImageCodec
{
	private sealed partial class GdiBitmapSource
	{
		internal sealed partial class GifScreenMetadataReader
		{
			internal bool ApplyMetadata(GdiBitmapSource image)
			{
				var bitmap = image.DisposedCheckedBitmap();

				if (this.source.GetFileFormat() == ImageFileFormat.Gif)
				{
					var gifMetadata = new GifLogicalScreen();
					this.metadata.SetLogicalScreen(gifMetadata);

					var loopCount = GetPropertyItem(bitmap, 0x5101);
					if (loopCount is not null)
					{
						ushort s = BitConverter.ToUInt16(loopCount.Value, 0);
						// A stored value of 0 stays 0, and any other value is stored one higher,
						// so 2 becomes 3.
						gifMetadata.SetLoopCount((ushort)(s == 0 ? 0 : s + 1));
					}

					PropertyItem backgroundIndex = GetPropertyItem(bitmap, 0x5103);
					if (backgroundIndex is not null)
					{
						var index = backgroundIndex.Value[0];
						gifMetadata.SetBackgroundIndex(index);
					}

					PropertyItem gctItem = GetPropertyItem(bitmap, 0x5102);
					if (gctItem is not null)
					{
						var bytes = gctItem.Value;
						// Palette bytes are RGB triplets, and each becomes an opaque Color32, so
						// 768 bytes give 256 entries.
						Color32[] gct = gifMetadata.GlobalPalette = new Color32[bytes.Length / 3];
						for (int i = 0, j = 0; i < bytes.Length; i += 3, j++)
						{
							gct[j] = new Color32((byte)255, bytes[i], bytes[i + 1], bytes[i + 2]);
						}
					}
				}

				return true;
			}
		}

		internal sealed partial class GifFrameDelayReader
		{
			internal bool ApplyDelay(GdiBitmapSource image)
			{
				var bitmap = image.DisposedCheckedBitmap();

				if (this.source.GetFileFormat() == ImageFileFormat.Gif)
				{
					var gifMetadata = new GifFrameTiming();
					this.metadata.SetFrameTiming(gifMetadata);

					PropertyItem frameDelay = GetPropertyItem(bitmap, 0x5100);
					if (frameDelay is not null)
					{
						var bytes = frameDelay.Value;
						// The tag holds one 4-byte value per frame in units of 10 ms. Frame 2
						// reads bytes 8 to 11, and a value of 5 there gives 50 ms.
						uint delay = BitConverter.ToUInt32(bytes, this.frameIndex * 4);
						gifMetadata.SetDelay(TimeSpan.FromMilliseconds(delay * 10));
					}
				}

				return true;
			}
		}
	}
}
