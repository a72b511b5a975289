internal abstract partial class FrameDecoderBase<T> where T : unmanaged, IElement<T>
{
	protected FrameDecoderBase()
	{
	}

	public void DecodeBlock(RenderContext context, System.Span<T> target, System.ReadOnlySpan<T> first, System.ReadOnlySpan<T> second, System.ReadOnlySpan<float> factors)
	{
		this.DecodeBlock<T>(context, target, first, second, factors);
	}
}

internal sealed partial class BilevelTileDecoder : BaseEncoder
{
	public BilevelTileDecoder(MemoryAllocatorBase allocator, BitOrder bitOrder, int width, int height, ImageCursor photometric)
		: base(allocator, width, height, BufferMode.None)
	{
		source = bitOrder;
		// With WhiteIsZero, onFill becomes 0 and offFill 1; for any other photometric value,
		// onFill is 1 and offFill 0.
		bool whiteIsZero = photometric == ImageCursor.WhiteIsZero;
		onFill = (byte)((!whiteIsZero) ? 1u : 0u);
		offFill = (byte)((whiteIsZero != false) ? 1u : 0u);
	}

	private BitOrder GetBitOrder()
	{
		return source;
	}

	protected override void DecodeRow(ByteSource input, int row, int count, System.Span<byte> destination)
	{
		cnx reader = new cnx(input, GetBitOrder(), row, ajpf());
		try
		{
			// Cleared first so that any bit not written below reads as zero.
			destination.Clear();
			uint bitPosition = 0u;
			uint columnCount = 0u;
			while (reader.__n2fcac6e29af5286b80ad1814())
			{
				reader.gtj();
				// A zero gth() writes nothing and leaves both counters unchanged.
				if (reader.gth() > 0)
				{
					// gtf() picks which fill value is written for the gth() bits.
					if (reader.gtf())
					{
						BitWriter2.WriteBits(destination, (int)bitPosition, reader.gth(), onFill);
					}
					else
					{
						BitWriter2.WriteBits(destination, (int)bitPosition, reader.gth(), offFill);
					}
					bitPosition += reader.gth();
					columnCount += reader.gth();
				}
				// When the column count reaches ajpb(), the count restarts and bitPosition moves
				// up to the next byte boundary: 13 & 7 = 5 gives padding 3, so 13 becomes 16. When
				// bitPosition is already aligned, padding is 8 and nothing is added.
				if (columnCount == ajpb())
				{
					reader.__nac17b1514ec6e412638f3f43();
					columnCount = 0u;
					uint padding = 8u - (bitPosition & 7u);
					if (padding != 8)
					{
						BitWriter2.WriteBits(destination, (int)bitPosition, padding, 0);
						bitPosition += padding;
					}
				}
				// A count past ajpb() is rejected as a format error.
				if (columnCount > ajpb())
				{
					ThrowHelper3.ThrowFormatError(StringResources.GetString(1104322814));
				}
			}
		}
		finally
		{
			((System.IDisposable)reader)?.Dispose();
		}
	}

	protected override void OnFlagChanged(bool flag)
	{
	}
}
