/*
 * Single-instance PDF encoding that maps each char to one byte and each byte to one char, so byte
 * counts always equal char counts.
 */
using System;
using GemBox.Pdf.Text;

internal sealed class Latin1Encoding : PdfEncoding
{
	private Latin1Encoding()
	{
	}
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly Latin1Encoding Instance = new Latin1Encoding();
	
	private protected override bool RequiresSpaceCheck()
	{
		return true;
	}
	private protected override int GetByteCountCore(int count)
	{
		return count;
	}
	private protected override int GetByteCountCore(ReadOnlySpan<char> span)
	{
		return span.Length;
	}
	/// <summary>
	/// Chars above U+00FF are passed to NoOpCharRange with their position, and the stored byte is
	/// the char's low eight bits. The caller's array must hold index + span.Length bytes.
	/// </summary>
	private protected override int GetBytesCore(ReadOnlySpan<char> span, Byte[] bytes, int index)
	{
		for (int i = 0; i < span.Length; i++)
		{
			Char value = span[i];
			if (value > '\u00ff')
			{
				this.NoOpCharRange('\0', value, i);
			}
			bytes[index + i] = (byte)value;
		}
		return span.Length;
	}
	/// <summary>
	/// Each byte widens to the char of the same value, for example 0xE9 to U+00E9. A zero count
	/// returns the empty string without allocating.
	/// </summary>
	private protected override String GetStringCore(Byte[] bytes, int index, int count)
	{
		if (count == 0)
		{
			return String.Empty;
		}
		Char[] array = new Char[count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (char)bytes[i + index];
		}
		return new String(array);
	}
	
	public override String ToString()
	{
		return ResourceStrings.ResolveString(1898116460);
	}
}
