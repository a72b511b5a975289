/*
 * Wraps an array of floats as a data block, serialized as a little-endian uint32 count followed by
 * that many little-endian singles. ReadFrom and WriteTo are inverses, and GetSize reports the byte
 * length of that encoding. Equality depends on the identity of the wrapped array, not on its
 * contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class FloatVector : IDataBlock, IEquatable<FloatVector>
{
	private readonly float[] values;

	public FloatVector(float[] values)
	{
		this.values = values;
	}

	private FloatVector(FloatVector original)
	{
		values = original.values;
	}

	private Type GetEqualityType()
	{
		return typeof(FloatVector);
	}

	/// <summary>
	/// Four bytes per float plus the four-byte count, so three values give 3 * 4 + 4 = 16.
	/// </summary>
	public uint GetSize()
	{
		return (uint)(Values().Length * 4 + 4);
	}

	public float[] Values()
	{
		return values;
	}

	public static FloatVector ReadFrom(Stream stream)
	{
		uint count = StreamExtensions.ReadUInt32LE(stream);
		int capacity = 0;
		// On a seekable stream the initial capacity is capped by the bytes left, so a count of
		// 1000 with 40 bytes remaining reserves room for 10. The loop still attempts all count
		// reads.
		if (stream.CanSeek)
			capacity = (int)Math.Min(count, Math.Max(0L, stream.Length - stream.Position) / 4);
		List<float> result = new List<float>(capacity);
		for (uint i = 0; i < count; i++)
			result.Add(StreamExtensions.ReadSingleLE(stream));
		return new FloatVector(result.ToArray());
	}

	public void SetHeader(DrawingContext context)
	{
	}

	public void WriteTo(Stream stream)
	{
		StreamExtensions.WriteUInt32LE(stream, (uint)Values().Length);
		foreach (float value in Values())
			StreamExtensions.WriteSingleLE(stream, value);
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535615045));
		builder.Append(StringTable.GetLabel(-535621294));
		if (AppendContents(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}

	private bool AppendContents(StringBuilder builder)
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append(StringTable.GetLabel(-535615931));
		builder.Append(GetSize().ToString());
		builder.Append(StringTable.GetLabel(-535617853));
		builder.Append(Values());
		return true;
	}

	public static bool operator !=(FloatVector left, FloatVector right)
	{
		return !(left == right);
	}

	public static bool operator ==(FloatVector left, FloatVector right)
	{
		// Returns true when both sides are the same reference or both are null; otherwise a null
		// left operand gives false.
		return (object)left == (object)right || (object)left != null && left.Equals(right);
	}

	public override int GetHashCode()
	{
		return EqualityComparer<Type>.Default.GetHashCode(GetEqualityType()) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(values);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as FloatVector);
	}

	public bool Equals(FloatVector other)
	{
		// The default comparer for float[] compares references, so two vectors with equal contents
		// but separate arrays are unequal, while a Clone is equal to its source.
		return (object)this == (object)other || (object)other != null && GetEqualityType() == other.GetEqualityType() && EqualityComparer<float[]>.Default.Equals(values, other.values);
	}

	/// <summary>
	/// The clone shares the same array, so changes to elements show through both instances.
	/// </summary>
	public FloatVector Clone()
	{
		return new FloatVector(this);
	}

	public void GetValuesOut(out float[] result)
	{
		result = Values();
	}
}
