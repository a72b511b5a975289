/*
 * Holds a float array and moves it to and from a stream as a little-endian uint32 count followed
 * by that many little-endian singles. Equality and hashing need the same equality contract type
 * and the same array instance. This is because the default float[] comparer compares references,
 * not contents.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class SingleArray : IDataBlock, System.IEquatable<SingleArray> {

	private readonly float[] values;

	public SingleArray(float[] values) {
		// The array is kept, not copied, so changes the caller makes show through GetValues.
		this.values = values;
	}

	protected SingleArray(SingleArray original) {
		// Shares the source array, so Copy yields an instance that Equals the original.
		this.values = original.values;
	}

	protected System.Type GetEqualityContract() => typeof(SingleArray);

	[global::System.Runtime.CompilerServices.SpecialName]
	public uint GetSize() => (uint)(this.GetValues().Length * 4) + 4;

	public float[] GetValues() => values;

	public static SingleArray ReadFrom(System.IO.Stream a) {
		uint b;
		b = StreamExtensions.ReadUInt32LE(a);
		float[] c;
		if (a.CanSeek) {
			// Checks the count against the remaining bytes before allocating; 10 bytes left allows
			// 2 values, so a count of 3 throws.
			if (b > (a.Length - a.Position) / 4) {
				throw new System.IO.EndOfStreamException();
			}
			c = new float[(int)b];
			for (int d = 0; d < b; d++) {
				c[d] = StreamExtensions.ReadSingleLE(a);
			}
		} else {
			// The length is unknown here, so the initial capacity is capped at 4096 and the list
			// grows as values arrive.
			List<float> e = new List<float>((int)System.Math.Min(b, 4096u));
			for (uint d = 0; d < b; d++) {
				e.Add(StreamExtensions.ReadSingleLE(a));
			}
			c = e.ToArray();
		}
		return new SingleArray(c);
	}
	public void SetHeader(DrawingContext a) {
	}
	public void WriteTo(System.IO.Stream a) {
		StreamExtensions.WriteUInt32LE(a, (uint)this.GetValues().Length);
		foreach (float d in this.GetValues()) {
			StreamExtensions.WriteSingleLE(a, d);
		}
	}
	public override string ToString() {
		System.Text.StringBuilder a;
		a = new System.Text.StringBuilder(StringTable.GetLabel(-535615004));
		a.Append(StringTable.GetLabel(-535621294));
		if (this.PrintMembers(a)) a.Append(' ');
		a.Append('}');
		return a.ToString();
	}
	protected bool PrintMembers(System.Text.StringBuilder a) {
		global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		a.Append(StringTable.GetLabel(-535615931));
		a.Append(this.GetSize().ToString());
		a.Append(StringTable.GetLabel(-535617853));
		a.Append(this.GetValues());
		return true;
	}
	public static bool operator !=(SingleArray? a, SingleArray? b) => !(a == b);
	public static bool operator ==(SingleArray? a, SingleArray? b) => ReferenceEquals(a, b) || a is not null && a.Equals(b);
	public override int GetHashCode() => EqualityComparer<System.Type>.Default.GetHashCode(this.GetEqualityContract()) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(this.values);
	public override bool Equals(object? a) => this.Equals(a as SingleArray);
	public bool Equals(SingleArray? a) => ReferenceEquals(this, a) || a is not null && this.GetEqualityContract() == a.GetEqualityContract() && EqualityComparer<float[]>.Default.Equals(this.values, a.values);
	public SingleArray Copy() => new SingleArray(this);
	public void GetValuesOut(out float[] a) {
		a = this.GetValues();
	}
}
