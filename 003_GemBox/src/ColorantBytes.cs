/*
 * Represents a colorant-order color space value holding 1 to 15 bytes. Equality covers the base
 * fields and the byte sequence.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

internal sealed class ColorantBytes
	: ColorSpaceBase, IEquatable<ColorantBytes>
{
	public ColorantBytes(byte[] a) 
		: this(a, ColorProfileKind.Unknown)
	{
	}
	public ColorantBytes(byte[] a, ColorProfileKind b) 
		: base(ArrayKind.ColorantOrder, b)
	{
		Guard.NotNull<byte[]>(a, StringTable.GetLabel(-535577934));
		Guard.CheckRange(a.Length, 1, 15, StringTable.GetLabel(-535577934));
		// The array is stored by reference and GetBytes returns that same array, so changing its
		// contents later changes equality and hash results.
		this.bytes = a;
	}
	public bool Equals(ColorantBytes a) 
	{
		// Two instances are equal when base equality holds and their byte sequences match element
		// by element; for example {1,2} equals a separate array {1,2}.
		return a != null && (object.ReferenceEquals(this, a) || (base.Equals(a) && MemoryExtensions.SequenceEqual<byte>(MemoryExtensions.AsSpan<byte>(this.GetBytes()), a.GetBytes())));
	}
	public byte[] GetBytes() 
	{
		return this.bytes;
	}
	public override bool Equals(ColorSpaceBase a)
	{
		ColorantBytes other = a as ColorantBytes;
		return other != null && this.Equals(other);
	}
	public override bool Equals(object a) 
	{
		ColorantBytes other = a as ColorantBytes;
		return other != null && this.Equals(other);
	}
	public override int GetHashCode() 
	{
		return HashBuilder.Combine<ArrayKind, byte[]>(this.zym(), this.GetBytes());
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] bytes;
}
