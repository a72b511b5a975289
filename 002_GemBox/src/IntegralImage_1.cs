/*
 * Answers color-box queries over a four-dimensional table with 33 cells per axis, read as running
 * (prefix) sums. Each IntegralSums cell holds four channel sums, a pixel count and a sum of
 * squared channel values. GetIndex flattens four coordinates into one index. Volume totals a whole
 * box by inclusion–exclusion over its 16 corners, and Bottom and Top split that same total along
 * one axis so a caller can total part of a box at any cut position.
 */
using System.Runtime.CompilerServices;
using System.Numerics;
using System;
using System.Buffers;
#pragma warning disable 1591
internal partial struct IntegralImage<T0> : System.IDisposable where T0 : unmanaged, IPixel<T0> {
	/// <summary>
	/// The stored memory goes through FrameQuantization.EnsureNotDefault before it is handed out as
	/// read-only.
	/// </summary>
	public System.ReadOnlyMemory<T0> AsMemory() { FrameQuantization.EnsureNotDefault<T0>(in ahbf); return ahbf; }
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]public readonly ImageCache Source { get { return ahbl; } }
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]public readonly ResampleSettings Format { get { return ahbm; } }

	/// <summary>
	/// The flag stops a repeated Dispose from touching the members again, and each member is
	/// null-checked, so members never assigned are skipped.
	/// </summary>
	public void Dispose() { if (ahbk) return; ahbk = true; ahbc?.Dispose(); ahbd?.Dispose(); ahbe?.Dispose(); ahbc = null; ahbd = null; ahbe = null; ahbi?.Dispose(); ahbi = null; }
	private partial struct IntegralSums {
		/// <summary>
		/// Adds all six accumulators field by field. The minus operators below mirror it, which
		/// lets Volume combine cells with its mix of signs.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]public static IntegralImage<T0>.IntegralSums operator +(IntegralImage<T0>.IntegralSums value1, IntegralImage<T0>.IntegralSums value2) { value1.ahby += value2.ahby; value1.ahbz += value2.ahbz; value1.ahca += value2.ahca; value1.ahcb += value2.ahcb; value1.ahcc += value2.ahcc; value1.ahcd += value2.ahcd; return value1; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)]public static IntegralImage<T0>.IntegralSums operator -(IntegralImage<T0>.IntegralSums value1, IntegralImage<T0>.IntegralSums value2) { value1.ahby -= value2.ahby; value1.ahbz -= value2.ahbz; value1.ahca -= value2.ahca; value1.ahcb -= value2.ahcb; value1.ahcc -= value2.ahcc; value1.ahcd -= value2.ahcd; return value1; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)]public static IntegralImage<T0>.IntegralSums operator -(IntegralImage<T0>.IntegralSums value) { value.ahby = -value.ahby; value.ahbz = -value.ahbz; value.ahca = -value.ahca; value.ahcb = -value.ahcb; value.ahcc = -value.ahcc; value.ahcd = -value.ahcd; return value; }
		/// <summary>
		/// Adding one color raises the count by one and adds the squared length of its four
		/// channels; for channels (1,2,2,0) that adds 1+4+4+0=9.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]public static IntegralImage<T0>.IntegralSums operator +(IntegralImage<T0>.IntegralSums value1, ColorData value2) { value1.ahby += value2.bbvx; value1.ahbz += value2.bbvy; value1.ahca += value2.bbvz; value1.ahcb += value2.bbwa; value1.ahcc++; var v2 = new Vector4(value2.bbvx, value2.bbvy, value2.bbvz, value2.bbwa); value1.ahcd += Vector4.Dot(v2, v2); return value1; }
		/// <summary>
		/// Returns the mean channel values scaled by 1/255: sums (510,0,255,255) over count 2 give
		/// (1,0,0.5,0.5). A count of zero yields NaN or infinity, not an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]public readonly System.Numerics.Vector4 ToColor() { return new Vector4((float)ahby, (float)ahbz, (float)ahca, (float)ahcb) / (float)ahcc / 255f; }
	}
	/// <summary>
	/// The shifts total 35937·cell + 1089·x + 33·y + z, which are strides of 33³, 33² and 33, so
	/// each coordinate must stay in 0..32. For example, GetIndex(1,0,0,0) is 35937 and
	/// GetIndex(0,1,0,0) is 1089. Values outside that range either land on another cell or fall
	/// outside the span.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]private static int GetIndex(int cell, int x, int y, int z) { return (cell << 15) + (cell << 11) + (x << 10) + (cell << 10) + (cell << 6) + (x << 5) + (cell + x + y << 5) + cell + x + y + z; }
	private partial struct IntegralRegion {
		/// <summary>
		/// Equality and the hash code both use the same nine fields, ahcf through ahcn, so equal
		/// regions hash alike.
		/// </summary>
		public override readonly bool Equals(object obj) { return obj is IntegralImage<T0>.IntegralRegion value && Equals(value); } public readonly bool Equals(IntegralImage<T0>.IntegralRegion other) { return this.ahcf == other.ahcf && this.ahcg == other.ahcg && this.ahch == other.ahch && this.ahci == other.ahci && this.ahcj == other.ahcj && this.ahck == other.ahck && this.ahcl == other.ahcl && this.ahcm == other.ahcm && this.ahcn == other.ahcn; } public override readonly int GetHashCode() { var hashCode = new System.HashCode(); hashCode.Add(ahcf); hashCode.Add(ahcg); hashCode.Add(ahch); hashCode.Add(ahci); hashCode.Add(ahcj); hashCode.Add(ahck); hashCode.Add(ahcl); hashCode.Add(ahcm); hashCode.Add(ahcn); return hashCode.ToHashCode(); }
	}
	private static IntegralImage<T0>.IntegralSums Volume(ref IntegralImage<T0>.IntegralRegion value, System.ReadOnlySpan<IntegralImage<T0>.IntegralSums> integrals) {
		// The first eight fields are the lower and upper bounds of the four axes; the ninth field
		// takes no part in these sums.
		int r0 = value.ahcf, r1 = value.ahcg, g0 = value.ahch, g1 = value.ahci, b0 = value.ahcj, b1 = value.ahck, a0 = value.ahcl, a1 = value.ahcm;
		// A term is subtracted when an odd number of its coordinates are lower bounds, so each
		// axis covers a lower-exclusive, upper-inclusive range. A box with r0 equal to r1 sums to
		// zero.
		return integrals[GetIndex(r1, g1, b1, a1)] - integrals[GetIndex(r1, g1, b1, a0)] - integrals[GetIndex(r1, g1, b0, a1)] + integrals[GetIndex(r1, g1, b0, a0)]
			- integrals[GetIndex(r1, g0, b1, a1)] + integrals[GetIndex(r1, g0, b1, a0)] + integrals[GetIndex(r1, g0, b0, a1)] - integrals[GetIndex(r1, g0, b0, a0)]
			- integrals[GetIndex(r0, g1, b1, a1)] + integrals[GetIndex(r0, g1, b1, a0)] + integrals[GetIndex(r0, g1, b0, a1)] - integrals[GetIndex(r0, g1, b0, a0)]
			+ integrals[GetIndex(r0, g0, b1, a1)] - integrals[GetIndex(r0, g0, b1, a0)] - integrals[GetIndex(r0, g0, b0, a1)] + integrals[GetIndex(r0, g0, b0, a0)];
	}
	/// <summary>
	/// Returns exactly the Volume terms that use the lower bound on the chosen axis, so Volume
	/// equals Top at the upper bound plus Bottom. Bottom does not depend on any cut position.
	/// </summary>
	private static IntegralImage<T0>.IntegralSums Bottom(ref IntegralImage<T0>.IntegralRegion value, int direction, System.ReadOnlySpan<IntegralImage<T0>.IntegralSums> integrals) {
		int r0 = value.ahcf, r1 = value.ahcg, g0 = value.ahch, g1 = value.ahci, b0 = value.ahcj, b1 = value.ahck, a0 = value.ahcl, a1 = value.ahcm;
		// Direction 3 picks the first bounds pair, 2 the second, 1 the third and 0 the fourth.
		switch (direction) {
			case 3: return -integrals[GetIndex(r0, g1, b1, a1)] + integrals[GetIndex(r0, g1, b1, a0)] + integrals[GetIndex(r0, g1, b0, a1)] - integrals[GetIndex(r0, g1, b0, a0)]
				+ integrals[GetIndex(r0, g0, b1, a1)] - integrals[GetIndex(r0, g0, b1, a0)] - integrals[GetIndex(r0, g0, b0, a1)] + integrals[GetIndex(r0, g0, b0, a0)];
			case 2: return -integrals[GetIndex(r1, g0, b1, a1)] + integrals[GetIndex(r1, g0, b1, a0)] + integrals[GetIndex(r1, g0, b0, a1)] - integrals[GetIndex(r1, g0, b0, a0)]
				+ integrals[GetIndex(r0, g0, b1, a1)] - integrals[GetIndex(r0, g0, b1, a0)] - integrals[GetIndex(r0, g0, b0, a1)] + integrals[GetIndex(r0, g0, b0, a0)];
			case 1: return -integrals[GetIndex(r1, g1, b0, a1)] + integrals[GetIndex(r1, g1, b0, a0)] + integrals[GetIndex(r1, g0, b0, a1)] - integrals[GetIndex(r1, g0, b0, a0)]
				+ integrals[GetIndex(r0, g1, b0, a1)] - integrals[GetIndex(r0, g1, b0, a0)] - integrals[GetIndex(r0, g0, b0, a1)] + integrals[GetIndex(r0, g0, b0, a0)];
			case 0: return -integrals[GetIndex(r1, g1, b1, a0)] + integrals[GetIndex(r1, g1, b0, a0)] + integrals[GetIndex(r1, g0, b1, a0)] - integrals[GetIndex(r1, g0, b0, a0)]
				+ integrals[GetIndex(r0, g1, b1, a0)] - integrals[GetIndex(r0, g1, b0, a0)] - integrals[GetIndex(r0, g0, b1, a0)] + integrals[GetIndex(r0, g0, b0, a0)];
			// Any direction outside 0..3 throws ArgumentOutOfRangeException.
			default: throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898388290));
		}
	}
	/// <summary>
	/// Returns the Volume terms on the upper-bound side of the chosen axis, with that bound
	/// replaced by position. Top(d, p) + Bottom(d) is therefore the box cut at p along d, and with
	/// p equal to the upper bound it is the whole Volume.
	/// </summary>
	private static IntegralImage<T0>.IntegralSums Top(ref IntegralImage<T0>.IntegralRegion value, int direction, int position, System.ReadOnlySpan<IntegralImage<T0>.IntegralSums> integrals) {
		int r0 = value.ahcf, r1 = value.ahcg, g0 = value.ahch, g1 = value.ahci, b0 = value.ahcj, b1 = value.ahck, a0 = value.ahcl, a1 = value.ahcm;
		switch (direction) {
			case 3: return integrals[GetIndex(position, g1, b1, a1)] - integrals[GetIndex(position, g1, b1, a0)] - integrals[GetIndex(position, g1, b0, a1)] + integrals[GetIndex(position, g1, b0, a0)]
				- integrals[GetIndex(position, g0, b1, a1)] + integrals[GetIndex(position, g0, b1, a0)] + integrals[GetIndex(position, g0, b0, a1)] - integrals[GetIndex(position, g0, b0, a0)];
			case 2: return integrals[GetIndex(r1, position, b1, a1)] - integrals[GetIndex(r1, position, b1, a0)] - integrals[GetIndex(r1, position, b0, a1)] + integrals[GetIndex(r1, position, b0, a0)]
				- integrals[GetIndex(r0, position, b1, a1)] + integrals[GetIndex(r0, position, b1, a0)] + integrals[GetIndex(r0, position, b0, a1)] - integrals[GetIndex(r0, position, b0, a0)];
			case 1: return integrals[GetIndex(r1, g1, position, a1)] - integrals[GetIndex(r1, g1, position, a0)] - integrals[GetIndex(r1, g0, position, a1)] + integrals[GetIndex(r1, g0, position, a0)]
				- integrals[GetIndex(r0, g1, position, a1)] + integrals[GetIndex(r0, g1, position, a0)] + integrals[GetIndex(r0, g0, position, a1)] - integrals[GetIndex(r0, g0, position, a0)];
			case 0: return integrals[GetIndex(r1, g1, b1, position)] - integrals[GetIndex(r1, g1, b0, position)] - integrals[GetIndex(r1, g0, b1, position)] + integrals[GetIndex(r1, g0, b0, position)]
				- integrals[GetIndex(r0, g1, b1, position)] + integrals[GetIndex(r0, g1, b0, position)] + integrals[GetIndex(r0, g0, b1, position)] - integrals[GetIndex(r0, g0, b0, position)];
			default: throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898388341));
		}
	}
#pragma warning restore 1591
}
