using System;
using System.IO;
using System.Text;

/// <summary>
/// Multi-byte numeric writes are byte-reversed only when bigEndian is set. Strings, bytes and other
/// overloads keep BinaryWriter behaviour.
/// </summary>
internal sealed class BigEndianWriter : BinaryWriter
{
	public BigEndianWriter(Stream output) : base(output) { }
	public BigEndianWriter(Stream output, Encoding encoding) : base(output, encoding) { }

	/// <summary>
	/// Creates a new writer by specifying the <see cref="Stream"/> and whether
	/// <see cref="Encoding.BigEndianUnicode"/> should be used.
	/// </summary>
	/// <param name="output">The underlying output stream.</param>
	/// <param name="bigEndianUnicode">
	/// <c>true</c> to use <see cref="Encoding.BigEndianUnicode"/>; <c>false</c> to use <see cref="Encoding.UTF8"/>.
	/// </param>
	public BigEndianWriter(Stream output, bool bigEndianUnicode) : base(output, bigEndianUnicode ? Encoding.BigEndianUnicode : Encoding.UTF8)
	{
		// The one flag here chooses both the text encoding and the number order, so UTF-8 text
		// always goes with host-order numbers.
		bigEndian = bigEndianUnicode;
	}

	/// <summary>
	/// Creates a new writer by specifying the <see cref="Stream"/>, the encoding and whether numbers are written in big-endian order.
	/// </summary>
	/// <param name="output">The underlying output stream.</param>
	/// <param name="encoding">The character encoding to use.</param>
	/// <param name="bigEndianUnicode">
	/// <c>true</c> to write numbers in big-endian order; <c>false</c> to write them in the default order.
	/// </param>
	public BigEndianWriter(Stream output, Encoding encoding, bool bigEndianUnicode) : base(output, encoding)
	{
		// With this constructor, the encoding and the number order are chosen independently.
		bigEndian = bigEndianUnicode;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool bigEndian;

	public override void Write(double value)
	{
		// BitConverter yields bytes in host order, so reversing them gives big-endian only on a
		// little-endian host. Write(byte[]) then emits them unchanged.
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(float value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(int value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(long value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(short value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(uint value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(ulong value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}

	public override void Write(ushort value)
	{
		if (bigEndian)
		{
			var v = BitConverter.GetBytes(value);
			Array.Reverse(v);
			base.Write(v);
		}
		else
		{
			base.Write(value);
		}
	}
}
