/*
 * Holds a float array as a record that is written as a 32-bit count followed by each value, and
 * can be read back from a stream. Equality is by array identity, and Clone shares the same array,
 * so a clone equals its original.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class FloatArray : RecordBase, IEquatable<FloatArray>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] values;

	public FloatArray(float[] values)
	{
		this.values = values;
	}

	private FloatArray(FloatArray original)
	{
		this.values = original.values;
	}

	private Type GetRuntimeType() => typeof(FloatArray);

	/// <summary>
	/// A 4-byte count plus 4 bytes per value: three floats give 3 * 4 + 4 = 16.
	/// </summary>
	public uint Size => (uint)(this.GetValues().Length * 4 + 4);

	public float[] GetValues() => this.values;

	public static FloatArray ReadFrom(Stream stream)
	{
		uint count = StreamExtensions5.ReadUInt32(stream);
		// Caps the initial capacity by the floats still left in a seekable stream, or 0 when it
		// can't seek, so a huge count read from bad data does not allocate up front. The loop
		// still reads count values.
		long available = stream.CanSeek ? Math.Max(0L, (stream.Length - stream.Position) / 4) : 0L;
		var values = new List<float>((int)Math.Min(Math.Min((long)count, available), int.MaxValue));
		for (uint i = 0; i < count; i++)
			values.Add(StreamExtensions5.ReadSingle(stream));

		return new FloatArray(values.ToArray());
	}

	public void Apply(RenderState4 state)
	{
	}

	public void WriteTo(Stream stream)
	{
		StreamExtensions5.WriteUInt32(stream, (uint)this.GetValues().Length);
		foreach (float value in this.GetValues())
			StreamExtensions5.WriteSingle(stream, value);
	}

	public override string ToString()
	{
		var builder = new StringBuilder(ResourceStrings.ResolveString(1898430891));
		builder.Append(ResourceStrings.ResolveString(1898437097));
		if (this.AppendContents(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}

	private bool AppendContents(StringBuilder builder)
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append(ResourceStrings.ResolveString(1898430724));
		builder.Append(this.Size.ToString());
		builder.Append(ResourceStrings.ResolveString(1898432666));
		builder.Append((object)this.GetValues());
		return true;
	}

	public static bool operator !=(FloatArray left, FloatArray right) => !(left == right);

	public static bool operator ==(FloatArray left, FloatArray right) =>
		ReferenceEquals(left, right) || (left is not null && left.Equals(right));

	/// <summary>
	/// EqualityComparer&lt;float[]&gt;.Default compares arrays by reference, so equal contents held
	/// in different arrays give different hashes, and Equals returns false for them.
	/// </summary>
	public override int GetHashCode() =>
		EqualityComparer<Type>.Default.GetHashCode(this.GetRuntimeType()) * -1521134295 +
		EqualityComparer<float[]>.Default.GetHashCode(this.values);

	public override bool Equals(object obj) => this.Equals(obj as FloatArray);

	public bool Equals(FloatArray other) =>
		ReferenceEquals(this, other) ||
		(other is not null &&
		 this.GetRuntimeType() == other.GetRuntimeType() &&
		 EqualityComparer<float[]>.Default.Equals(this.values, other.values));

	/// <summary>
	/// The private constructor copies the reference, not the elements, so changes made through
	/// either instance show in both.
	/// </summary>
	public FloatArray Clone() => new FloatArray(this);

	public void GetValuesByRef(out float[] values) => values = this.GetValues();
}
