/*
 * Models an abstract box made of a type tag and a declared size; the copy constructor copies both
 * for derived Copy implementations. Write emits the tag and the size as a 32-bit value, then a
 * payload only when the size exceeds 8. Both the write path and ReadUnknown subtract 8, so the
 * size is treated as counting 8 bytes before the payload. Equality and hashing include the runtime
 * type from GetRuntimeType, so subclasses that override it only match their own kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class Box : IEquatable<Box>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResourceContext2 boxType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint boxSize;

	public abstract Box Copy();

	protected Box(ResourceContext2 a, uint b)
	{
		this.boxType = a;
		this.boxSize = b;
	}

	protected Box(Box a)
	{
		this.boxType = a.boxType;
		this.boxSize = a.boxSize;
	}

	protected virtual Type GetRuntimeType()
		=> typeof(Box);

	public ResourceContext2 GetBoxType()
		=> this.boxType;

	public uint GetBoxSize()
		=> this.boxSize;

	public void SetBoxSize(uint a)
		=> this.boxSize = a;

	public virtual void Update(GraphicsStateTracker a)
	{
	}

	public void Write(Stream a)
	{
		StreamExtensions5.mpl<ResourceContext2>(a, this.GetBoxType());
		StreamExtensions5.WriteUInt32(a, this.GetBoxSize());

		// A size of 8 or less writes the header alone, which keeps WritePayload from getting a
		// negative count.
		if (this.GetBoxSize() > 8)
		{
			this.WritePayload(a);
		}
	}

	/// <summary>
	/// Writes size minus 8 zero bytes from a cleared 1024-byte stack buffer, in chunks of at most
	/// its length; for example, size 1508 writes 1024 zeros and then 476.
	/// </summary>
	protected virtual void WritePayload(Stream a)
	{
		var b = (int)this.GetBoxSize() - 8;

		Span<byte> c = stackalloc byte[1024];
		c.Clear();

		while (b > 0)
		{
			var d = Math.Min(b, c.Length);
			a.Write(c.Slice(0, d));
			b -= d;
		}
	}

	/// <summary>
	/// Throws djy for any type that is a defined ResourceContext2 value. Otherwise it skips the
	/// rest of the box by seeking size minus 8 from the current position, so the stream must sit
	/// just after the header. It returns a kc holding only the type and size.
	/// </summary>
	private static kc ReadUnknown(
		Stream a,
		ResourceContext2 b,
		uint c)
	{
		if (Enum.IsDefined(typeof(ResourceContext2), b))
		{
			throw new djy(b);
		}

		a.Seek(c - 8, SeekOrigin.Current);
		return new kc(b, c);
	}

	public override string ToString()
	{
		var a = new StringBuilder(ResourceStrings.ResolveString(1898432522));
		a.Append(ResourceStrings.ResolveString(1898437097));

		if (this.AppendFields(a))
		{
			a.Append(' ');
		}

		a.Append('}');

		return a.ToString();
	}

	/// <summary>
	/// Returning true makes ToString add a space before the closing brace.
	/// EnsureSufficientExecutionStack throws instead of overflowing if overrides nest deeply.
	/// </summary>
	protected virtual bool AppendFields(StringBuilder a)
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();

		a.Append(ResourceStrings.ResolveString(1898432559));
		a.Append(this.GetBoxType().ToString());
		a.Append(ResourceStrings.ResolveString(1898432605));
		a.Append(this.GetBoxSize().ToString());

		return true;
	}

	public static bool operator !=(Box a, Box b)
		=> !(a == b);

	/// <summary>
	/// Reference-equal operands, including two nulls, are equal. A null left operand with a
	/// non-null right one is unequal, and every other case defers to the virtual Equals.
	/// </summary>
	public static bool operator ==(Box a, Box b)
		=> (object)a == (object)b || (object)a != null && a.Equals(b);

	public override int GetHashCode()
		=> ((EqualityComparer<Type>.Default.GetHashCode(this.GetRuntimeType()) * -1521134295)
		 + EqualityComparer<ResourceContext2>.Default.GetHashCode(
			 this.boxType)) * -1521134295
		+ EqualityComparer<uint>.Default.GetHashCode(this.boxSize);

	public override bool Equals(object a)
		=> this.Equals(a as Box);

	public virtual bool Equals(Box a)
		=> (object)this == (object)a || (object)a != null && this.GetRuntimeType() == a.GetRuntimeType()
			&& EqualityComparer<ResourceContext2>.Default.Equals(
				this.boxType,
				a.boxType) && EqualityComparer<uint>.Default.Equals(
				this.boxSize,
				a.boxSize);

	public void Deconstruct(
		out ResourceContext2 a,
		out uint b)
	{
		a = this.GetBoxType();
		b = this.GetBoxSize();
	}
}
