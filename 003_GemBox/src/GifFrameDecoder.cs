/*
 * Reads a GIF stream block by block, either decoding frames into pixel images or only collecting
 * the image size and metadata. DecodeImage and Identify share the same loop. After the header,
 * each introducer byte selects a frame, an extension or the end of the stream. The extension
 * readers fill graphics-control and application state that the next frame uses. Descriptor and
 * control state are cleared after every frame, and both color tables are disposed when the loop
 * exits, even when an exception is thrown.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Threading;

internal sealed partial class GifFrameDecoder : IAsyncLoader {
	private IMemoryOwner<byte> globalColorTable;

	private IMemoryOwner<byte> currentLocalColorTable;

	private int globalColorTableLength;

	private RenderOptions? previousFrameOptions;

	private LogicalScreenDescriptor logicalScreenDescriptor;

	private RecordHeader4 graphicsControlExtension;

	private ImageDescriptor imageDescriptor;

	private readonly Configuration configuration;

	private readonly MemoryAllocator memoryAllocator;

	private readonly uint maxFrames;

	private readonly bool skipMetadata;

	private ImageMetadata metadata;

	private PrintSettings formatMetadata;

	/// <summary>
	/// Scratch buffer shared by every fixed-size read. Each reader parses it right after filling
	/// it, before another read can overwrite it; the largest read here is 11 bytes.
	/// </summary>
	private byte[] buffer = new byte[16];

	public GifFrameDecoder(Configuration configuration, IPageSource options)
	{
		// skipMetadata takes the value of options.IsReady(); when it is set, matching application
		// extensions are not stored as metadata.
		skipMetadata = options.IsReady();
		this.configuration = (configuration ?? Configuration.GetDefault());
		// In frame mode 0, frames are read up to the page count; in any other mode, only one frame
		// is read.
		maxFrames = (uint)(((int)options.GetFrameMode() == 0) ? (int)options.GetPageCount() : 1);
		memoryAllocator = this.configuration.GetMemoryAllocator();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Configuration GetConfiguration()
	{
		return configuration;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Header GetSource()
	{
		return new Header((int)imageDescriptor.GetWidth(), (int)imageDescriptor.GetHeight());
	}

	private MemoryAllocator GetMemoryAllocator()
	{
		return GetConfiguration().GetMemoryAllocator();
	}

	public ImageFrame<TPixel> DecodeImage<TPixel>(InputStream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
	{
		uint num = 0u;
		ImageFrame<TPixel> result = null;
		PixelImage<TPixel> image = null;
		try
		{
			ReadHeader(stream);
			int num2 = stream.ReadByte();
			// Byte 44 starts an image and 33 an extension whose label is read next. Byte 59, a
			// zero byte or the end of the stream (-1) stops the loop, and other bytes are passed
			// over.
			while (num2 != 0)
			{
				if (num2 == 44)
				{
					// Counting starts at the second image, so the loop breaks on the image after
					// the last one wanted. With maxFrames 2, the third image separator stops the
					// loop after two frames.
					if (image != null)
					{
						num++;
						if (num == maxFrames)
						{
							break;
						}
					}
					ReadFrame<TPixel>(stream, ref result, ref image);
					// Cleared so that a frame without its own control extension does not inherit
					// the previous frame's.
					imageDescriptor = default(ImageDescriptor);
					graphicsControlExtension = default(RecordHeader4);
				}
				else
				{
					if (num2 == 33)
					{
						switch (stream.ReadByte())
						{
						case 249:
							ReadGraphicalControlExtension(stream);
							break;
						case 254:
							ReadComments(stream);
							break;
						case 255:
							ReadApplicationExtension(stream);
							break;
						// Label 1 is skipped whole, sub-blocks included; any other label is not
						// consumed further.
						case 1:
							SkipBlock(stream, 0);
							break;
						}
					}
					if (num2 == 59)
					{
						break;
					}
				}
				num2 = stream.ReadByte();
				if (num2 == -1)
				{
					break;
				}
			}
		}
		finally
		{
			(globalColorTable)?.Dispose();
			(currentLocalColorTable)?.Dispose();
		}
		// A stream in which no image was decoded, for example one holding only extensions, raises
		// an error instead of returning null.
		if (result == null)
		{
			ThrowHelper.ThrowInvalidImageContent(StringTable.GetLabel(-535590667));
		}
		return result;
	}

	public IPageMetrics Identify(InputStream stream, CancellationToken cancellationToken)
	{
		uint num = 0u;
		FormatContainer frameMetadata = null;
		List<FormatContainer> list = new List<FormatContainer>();
		try
		{
			ReadHeader(stream);
			int num2 = stream.ReadByte();
			while (num2 != 0)
			{
				if (num2 == 44)
				{
					if (frameMetadata != null)
					{
						num++;
						if (num == maxFrames)
						{
							break;
						}
					}
					ReadFrameMetadata(stream, list, ref frameMetadata);
					imageDescriptor = default(ImageDescriptor);
					graphicsControlExtension = default(RecordHeader4);
				}
				else
				{
					if (num2 == 33)
					{
						switch (stream.ReadByte())
						{
						case 249:
							ReadGraphicalControlExtension(stream);
							break;
						case 254:
							ReadComments(stream);
							break;
						case 255:
							ReadApplicationExtension(stream);
							break;
						case 1:
							SkipBlock(stream, 0);
							break;
						}
					}
					if (num2 == 59)
					{
						break;
					}
				}
				num2 = stream.ReadByte();
				if (num2 == -1)
				{
					break;
				}
			}
		}
		finally
		{
			(globalColorTable)?.Dispose();
			(currentLocalColorTable)?.Dispose();
		}
		// Fails only when both screen dimensions are zero; a single zero dimension is accepted.
		if (logicalScreenDescriptor.GetWidth() == 0 && logicalScreenDescriptor.GetHeight() == 0)
		{
			ThrowHelper.ThrowInvalidHeader();
		}
		return new ImageInfo(new PixelFormatInfo(logicalScreenDescriptor.GetBitsPerPixel()), logicalScreenDescriptor.GetWidth(), logicalScreenDescriptor.GetHeight(), metadata);
	}

	private void ReadGraphicalControlExtension(InputStream stream)
	{
		// Reads the six bytes that follow the extension label; a short read is treated as invalid
		// content.
		if (stream.Read(buffer, 0, 6) != 6)
		{
			ThrowHelper.ThrowInvalidImageContent(StringTable.GetLabel(-535590685));
		}
		graphicsControlExtension = RecordHeader4.Read(buffer);
	}

	private void ReadImageDescriptor(InputStream stream)
	{
		if (stream.Read(buffer, 0, 9) != 9)
		{
			ThrowHelper.ThrowInvalidImageContent(StringTable.GetLabel(-535590865));
		}
		imageDescriptor = ImageDescriptor.Parse(buffer);
		// A frame with zero width or zero height is rejected as invalid content.
		if (imageDescriptor.GetHeight() == 0 || imageDescriptor.GetWidth() == 0)
		{
			ThrowHelper.ThrowInvalidImageContent(StringTable.GetLabel(-535590798));
		}
	}

	private void ReadLogicalScreenDescriptor(InputStream stream)
	{
		if (stream.Read(buffer, 0, 7) != 7)
		{
			ThrowHelper.ThrowInvalidImageContent(StringTable.GetLabel(-535590008));
		}
		logicalScreenDescriptor = LogicalScreenDescriptor.Parse(buffer);
	}

	private void ReadApplicationExtension(InputStream stream)
	{
		// The first byte is the block size. The position after it is kept so that a recognised
		// extension with an empty payload can be rewound and skipped like any other.
		int num = stream.ReadByte();
		long position = stream.Position;
		if (num == 11)
		{
			stream.Read(buffer, 0, 11);
			int num2;
			// With a matching identifier, the extension payload is read and added to the image
			// metadata as an XmlPayload, unless skipMetadata is set.
			if (buffer.AsSpan().StartsWith(Signature.GetApplicationIdentifier()) && !skipMetadata)
			{
				PasswordPadding extension = PasswordPadding.ReadFrom(stream, memoryAllocator);
				if (extension.GetData().Length != 0)
				{
					metadata.Add(new XmlPayload(extension.GetData()));
					return;
				}
				stream.Position = position;
				SkipBlock(stream, num);
			}
			else if ((num2 = stream.ReadByte()) == 3)
			{
				// Reached when the sub-block length read just before is 3. The value in its last
				// two bytes becomes the format version, and the single byte after it is skipped.
				// Any other length is skipped together with its trailing sub-blocks.
				stream.Read(buffer, 0, 3);
				formatMetadata.SetFormatVersion(IdRecord.Read(buffer.AsSpan(1)).GetValue());
				StreamHelper.Skip(stream, 1);
			}
			else
			{
				SkipBlock(stream, num2);
			}
		}
		else
		{
			SkipBlock(stream, num);
		}
	}

	/// <summary>
	/// Skips blockSize bytes, then length-prefixed sub-blocks until a zero length or the end of the
	/// stream. With blockSize 0 and bytes 3, a, b, c, 0, it skips the three data bytes and stops
	/// after the 0.
	/// </summary>
	private static void SkipBlock(InputStream stream, int blockSize)
	{
		if (blockSize > 0)
		{
			StreamHelper.Skip(stream, blockSize);
		}
		while ((blockSize = stream.ReadByte()) > 0)
		{
			StreamHelper.Skip(stream, blockSize);
		}
	}

	/// <summary>
	/// Copies control data into the container's frame metadata. A positive value from
	/// GetPayloadLength becomes the frame delay. The global table size wins over the local one when
	/// it is present and nonzero. The disposal method comes from GetKind.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private void SetFrameMetadata(FormatContainer container)
	{
		FrameMetadata frameMetadata = ColorDefaults.GetFrameMetadata(container);
		if (graphicsControlExtension.GetPayloadLength() > 0)
		{
			frameMetadata.SetFrameDelay(graphicsControlExtension.GetPayloadLength());
		}
		if (logicalScreenDescriptor.HasColorTable() && logicalScreenDescriptor.GetColorTableSize() > 0)
		{
			frameMetadata.SetColorTableLength(logicalScreenDescriptor.GetColorTableSize());
		}
		else if (imageDescriptor.HasLocalColorTable() && imageDescriptor.GetLocalColorTableSize() > 0)
		{
			frameMetadata.SetColorTableLength(imageDescriptor.GetLocalColorTableSize());
		}
		frameMetadata.SetDisposalMethod(graphicsControlExtension.GetKind());
	}
}
