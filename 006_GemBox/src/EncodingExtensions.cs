/*
 * Extension helpers that convert between characters and bytes through EncodingKind2 and
 * ByteReader3. GetBytes sizes a new array with one encoding call and fills it with another. The
 * ByteWriter overload encodes straight into the writer's storage, advances writer.chrp by the
 * number of bytes written, and returns the result of writer.chrt().
 */
using System;
using System.Text;

internal static class EncodingExtensions
{
	public static byte[] GetBytes(this EncodingKind2 encoding, ReadOnlySpan<char> chars)
	{
		ArgumentValidator.NotNull(encoding, ResourceStrings.GetString(-1865157394));
		byte[] array = new byte[encoding.__n34315a689e69ad1c482475aa(chars)];
		encoding.__naf0cfd044cd287c788a96f72(chars, array, 0);
		return array;
	}

	public static string GetString(this EncodingKind2 encoding, byte[] bytes)
	{
		ArgumentValidator.NotNull(encoding, ResourceStrings.GetString(-1865157394));
		ArgumentValidator.NotNull(bytes, ResourceStrings.GetString(-1864745398));
		return encoding.__n32ff3203103607a499a5d762(bytes, 0, bytes.Length);
	}

	internal static ContentSegment GetBytes(this ByteReader3 encoding, ByteWriter writer, ReadOnlySpan<char> chars)
	{
		// writer.chrx is called with a value the encoding computes from the character count.
		// Encoding then writes into writer.chrq.tvb starting at writer.chro.
		writer.chrx(encoding.__n7a0c2cfbeb464a862f9f6349(chars.Length));
		writer.chrp += encoding.__naf0cfd044cd287c788a96f72(chars, writer.chrq.tvb, writer.chro);
		return writer.chrt();
	}

	internal static string GetString(this EncodingKind2 encoding, ByteSlice slice)
	{
		// A ByteReader3 decodes directly from the slice's array and offset. Any other encoding
		// first copies the slice with ToArray.
		ByteReader3 byteReader = encoding as ByteReader3;
		if (byteReader == null)
		{
			return encoding.__n32ff3203103607a499a5d762(slice.ToArray(), 0, slice.GetLength());
		}
		return byteReader.__n32ff3203103607a499a5d762(slice.data, slice.start, slice.GetLength());
	}

	internal static void FillChars(EncodingKind2 encoding, char first, char last, int count)
	{
	}

	internal static void FillBytes(EncodingKind2 encoding, byte[] bytes, int count)
	{
	}
}
