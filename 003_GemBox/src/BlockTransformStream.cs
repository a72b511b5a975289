/*
 * Read-only stream that pulls a source stream in blocks, passes each block through a CipherBlock
 * and serves bytes from the transformed copy. position is the logical offset. blockLoaded says
 * whether buffer holds the block containing position, and it is cleared whenever position crosses
 * a block boundary, so the next read calls LoadBlock. Subclasses supply InitializeCipher, which
 * runs first in the constructor, and CreateTransform, which builds a transform for a block index.
 * WriteBytes fills a caller's array by reading.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

abstract class BlockTransformStream : System.IO.Stream {
	/// <summary>
	/// -1 selects a 4096-byte buffer and the mode in which the public CreateTransform may be used;
	/// any other value drives the skipping in LoadBlock.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int blockSize;
	/// <summary>
	/// position &gt;&gt; blockShift is a block index, and position &amp; GetBlockMask() is the
	/// offset within that block.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int blockShift;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long length;


	/// <summary>
	/// Holds the transformed bytes of the current block; scratch holds the same block as it was
	/// read from the source.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] scratch;


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CipherBlock transform;
	/// <summary>
	/// Index of the next block the source stream will deliver; LoadBlock compares it with the
	/// wanted block to know how much to discard.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int blockIndex;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long position;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool blockLoaded;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.IO.Stream stream;

	protected abstract void InitializeCipher(DocumentEncryptor builder);

	protected abstract CipherBlock CreateTransform(CipherBlock transform, int blockIndex);

	public BlockTransformStream(System.IO.Stream stream, long length, int blockSize, DocumentEncryptor builder) : this(stream, length, blockSize, 0, builder) {}

	public BlockTransformStream(System.IO.Stream stream, long length, int blockSize, int startPosition, DocumentEncryptor builder) {
		InitializeCipher(builder);

		this.stream = stream;
		this.length = length;
		position = startPosition;

		this.blockSize = blockSize;

		// Example: blockSize -1 gives 4096 bytes, mask 0xFFF and shift 12, so position 10000 is
		// block 2 at offset 1808.
		int num = blockSize == -1 ? 4096 : blockSize;
		buffer = new byte[num];
		scratch = new byte[num];

		blockShift = CountBits(buffer.Length - 1);

		blockIndex = (int)(position >> blockShift);
		transform = CreateTransform(null, blockIndex);
	}

	/// <summary>
	/// Counts set bits; for one less than a power of two this equals log2 of that power (4095 has
	/// 12 set bits).
	/// </summary>
	private static int CountBits(int value) {
		int c = 0;
		while (value != 0) {
			value &= value - 1;
			c++;
		}
		return c;
	}

	/// <summary>
	/// Allowed only with blockSize -1. It marks the block for reload and returns the subclass's
	/// transform for blockIndex.
	/// </summary>
	public CipherBlock CreateTransform(int blockIndex) {
		if (blockSize != -1)
			throw new CryptographicException(StringTable.GetLabel(-535711524));

		blockLoaded = false;
		return CreateTransform(transform, blockIndex);
	}

	public int ReadSingleByte() {
		byte[] array = new byte[1];
		return (ReadBlock(array) == 1) ? array[0] : -1;
	}

	public int ReadBlock(byte[] arr) => Read(arr, 0, arr.Length);

	/// <summary>
	/// ReadCore returns -1 when nothing remains, and Read maps that to 0.
	/// </summary>
	public override int Read(byte[] arr, int idx, int count) => Math.Max(0, ReadCore(arr, idx, count, false));

	private int ReadCore(byte[] arr, int idx, int count, bool isLoadingPadding) {
		int num = 0;
		if (AvailableBytes() <= 0)
			return -1;

		int mask = GetBlockMask();

		while (count > 0) {
			if (!blockLoaded) {
				try {
					LoadBlock();
					blockLoaded = true;
				}
				catch (CryptographicException ex) {
					throw new EncryptionException(ex);
				}
			}

			// Room left in the current block; offset 1808 in a 4096-byte block leaves 2288 bytes.
			int num2 = (int)(buffer.Length - (position & mask));
			int num3 = AvailableBytes();

			if (num3 == 0)
				return num;

			num2 = Math.Min(num3, Math.Min(num2, count));

			// The padding path copies the bytes as read from scratch rather than the transformed
			// buffer.
			Array.Copy(isLoadingPadding ? scratch : buffer, (int)(position & mask), arr, idx, num2);

			idx += num2;
			count -= num2;
			position += num2;

			// At a block boundary, the next pass loads the following block.
			if ((position & mask) == 0L)
				blockLoaded = false;

			num += num2;
		}

		return num;
	}

	public long Skip(long count) {
		long num = position;
		long num2 = Math.Min(Remaining(), count);
		// Reloads only when the skip crosses into another block: with 4096-byte blocks, 4000 + 200
		// changes bit 12, while 4000 + 50 does not.
		if ((((num + num2) ^ num) & ~GetBlockMask()) != 0L)
			blockLoaded = false;

		position += num2;
		return num2;
	}

	public int AvailableBytes() => Remaining();

	private int Remaining() => (int)(length - position);

	public override void Close() => stream.Close();

	public bool IsOpenEnded() => false;

	protected int GetBlockMask() => buffer.Length - 1;

	private void LoadBlock() {
		// With a fixed block size, the source is brought to the block holding position by
		// discarding the gap, and its transform is prepared.
		if (blockSize != -1) {
			int num3 = (int)(position >> blockShift);
			CreateTransform(transform, num3);

			if (blockIndex != num3) {
				// Example: blockIndex 1, target 3 and shift 12 discard 8192 bytes; a shorter
				// discard throws.
				long num4 = (num3 - blockIndex) << blockShift;
				if (StreamExtensions3.DiscardBytes(stream, num4) < num4)
					throw new System.IO.IOException(StringTable.GetLabel(-535711729));
			}

			// The source now sits just after block num3, so the next sequential block needs no
			// skip.
			blockIndex = num3 + 1;
		}

		int num = (int)Math.Min(length, buffer.Length);
		int num2 = 0, i = 0;

		do {
			num2 = stream.Read(scratch, i, num - i);
			i += Math.Max(0, num2);
		} while (num2 > 0 && i < num);

		// A read that ends early is an error only while bytes remain before length.
		if (num2 <= 0 && position + i < length && length < int.MaxValue)
			throw new System.IO.IOException(StringTable.GetLabel(-535711729));

		Array.Copy(scratch, 0, buffer, 0, i);
		// hasPadding is true only when a whole blockSize block was read, so with blockSize -1 it
		// is never true.
		TransformBuffer(i, i == blockSize);
	}

	protected virtual int TransformBuffer(int count, bool hasPadding) => hasPadding ? transform.__nb1434417248be2ae76ebc71f(buffer, 0, count, buffer) : transform.__n71886b53fe73f048c03c233d(buffer, 0, count, buffer);

	public void ReadExactly(byte[] arr, int idx, int count) {
		if (count <= 0)
			return;

		try {
			int num2;
			int num = 0;
			do {
				// ReadCore is called with the padding flag, so the copy comes from scratch; the
				// loop ends on -1 or once count bytes have arrived.
				num2 = ReadCore(arr, idx, count, true);
				num += Math.Max(0, num2);
			} while (num2 > -1 && num < count);

			if (num < count)
				throw new System.IO.IOException(StringTable.GetLabel(-535711729));
		}
		catch (System.IO.IOException ex) {
			throw new ChainException(ex);
		}
	}

	public virtual void SetBlockSize(int blockSize) {}

	protected byte[] GetBuffer() => buffer;

	protected byte[] GetScratchBuffer() => scratch;

	public long GetPosition() => position;

	public override bool CanRead => stream.CanRead;

	public override bool CanSeek => false;

	public override bool CanWrite => throw new NotSupportedException();

	public override void Flush() => throw new NotSupportedException();

	public override long Length => throw new NotSupportedException();

	public override long Position {
		get => throw new NotSupportedException();
		set => throw new NotSupportedException();
	}

	/// <summary>
	/// Passes straight to the source and leaves position and the loaded block unchanged.
	/// </summary>
	public override long Seek(long pos, System.IO.SeekOrigin origin) => stream.Seek(pos, origin);

	public override void SetLength(long value) => throw new NotSupportedException();

	public override void Write(byte[] arr, int idx, int count) => throw new NotSupportedException();

	public void WriteBytes(byte[] arr) => WriteBytes(arr, 0, arr.Length);

	/// <summary>
	/// Reads count bytes into arr through ReadFully and has CheckReadCount check the result; an
	/// IOException is wrapped in ChainException.
	/// </summary>
	public void WriteBytes(byte[] arr, int idx, int count) {
		try {
			StreamExtensions3.CheckReadCount(ReadFully(arr, idx, count), count);
		}
		catch (System.IO.IOException ex) {
			throw new ChainException(ex);
		}
	}

	/// <summary>
	/// Calls Read until count bytes arrive or Read returns 0, and returns how many arrived.
	/// </summary>
	private int ReadFully(byte[] arr, int idx, int count) {
		int num = count;
		while (num > 0) {
			int num2 = count - num;
			int num3 = Read(arr, idx + num2, num);

			if (num3 <= 0)
				break;

			num -= num3;
		}

		return count - num;
	}
}
