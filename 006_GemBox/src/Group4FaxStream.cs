using System;

#nullable enable

/// <summary>Represents a CCITT group 4 fax data stream.</summary>
internal sealed class Group4FaxStream : eu
{

	/// <summary>Initializes a new instance of the <see cref="Group4FaxStream"/> class.</summary>
	/// <param name="stream">The underlying stream.</param>
	/// <param name="pool">The memory pool to use.</param>
	/// <param name="bufferSize">The size of the buffer.</param>
	/// <param name="width">The additional size value passed to the base stream.</param>
    public Group4FaxStream(System.IO.Stream stream, MemoryPool pool, int bufferSize, int width)
		: base(stream, pool, bufferSize, width) { }

	/// <summary>
	/// Released on dispose, before the base class disposes.
	/// </summary>
	private System.Buffers.IMemoryOwner<byte>? offsets;

	/// <summary>
	/// Fixed bit lengths and code bits, in table order.
	/// </summary>
	private static readonly (uint Length, uint Code)[] pass_codes =
	{
		( 0b00000111, 3 ),
		( 0b00000110, 3 ),
		( 0b00000011, 3 ),
		( 0b00000001, 1 ),
		( 0b00000011, 2 ),
		( 0b00000110, 2 ),
		( 0b00000111, 2 ),
	};

	/// <summary>Gets the compression used for the image.</summary>
	public override ImageFormat __n8480eca59583955b32ac967d() => ImageFormat.CcittGroup4Fax;

	/// <inheritdoc />
	protected override void __n688f4e4dfa060a4684174280(bool disposing)
	{
		this.offsets?.Dispose();

		base.__n688f4e4dfa060a4684174280(disposing);
	}

    /// <summary>Finds the index of the next change on the reference scan line.</summary>
    /// <param name="reference">The reference scan line to inspect.</param>
    /// <param name="index">The index in the bit array to inspect.</param>
    /// <param name="pixel">An optional, specific pixel to match. If not set, the colour of the reference pixel is used.</param>
    private uint FindNextChange(System.Span<byte> reference, uint index, byte? pixel)
	{

		// An index at or past the end returns the line length, so callers can treat the end as a
		// final change.
		if (index >= (uint) reference.Length)
			return (uint) reference.Length;

		// Without a given pixel, the search looks for the first pixel that differs from the one at
		// index.
		var match = pixel ?? reference[(int) index];
		for (var i = (int) index; i < reference.Length; i++)
		{
			if (reference[i] != match)
				return (uint) i;
		}

		return (uint) reference.Length;

	}

	/// <summary>Writes the codes for a run of the given length.</summary>
	/// <param name="length">The length to write.</param>
	/// <param name="isWhite">Whether or not this code is for white pixels.</param>
	/// <param name="destination">The destination to write the bits to.</param>
	private void WritePassCode(uint length, bool isWhite, System.Span<byte> destination)
	{

		uint bits, bitLength;

		// Runs longer than 63 are written in pieces through mry and msa before a final code from
		// mrz covers the remaining 0 to 63.
		while (length > 63u)
		{
			var l = mry(length);
			bits = msa(l, out bitLength, isWhite);
			msc(bitLength, bits, destination);
			length -= l;
		}

		bits = mrz(length, out bitLength, isWhite);
		msc(bitLength, bits, destination);

	}

}
