using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using GemBox.Document;

internal readonly struct Uuid : IEquatable<Uuid> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Uuid Empty;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint first;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint second;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint third;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint fourth;

	public Uuid(uint t0, uint t1, uint t2, uint t3) {
		first = t0;
		second = t1;
		third = t2;
		fourth = t3;
	}

	public uint GetFirst() {
		return first;
	}

	public uint GetSecond() {
		return second;
	}

	public uint GetThird() {
		return third;
	}

	public uint GetFourth() {
		return fourth;
	}

	/// <summary>
	/// True for any value other than the default, in which all four parts are zero.
	/// </summary>
	public bool IsNotEmpty() {
		return !Equals(Empty);
	}

	public static bool operator ==(Uuid a, Uuid b) {
		return a.Equals(b);
	}

	public static bool operator !=(Uuid a, Uuid b) {
		return !a.Equals(b);
	}

	public override bool Equals(object other) {
		return other is Uuid uuid && Equals(uuid);
	}

	/// <summary>
	/// Two values are equal only when all four 32-bit parts match.
	/// </summary>
	public bool Equals(Uuid other) {
		return GetFirst() == other.GetFirst() && GetSecond() == other.GetSecond() && GetThird() == other.GetThird() && GetFourth() == other.GetFourth();
	}

	public override int GetHashCode() {
		return HashCombiner.Combine<uint, uint, uint, uint>(GetFirst(), GetSecond(), GetThird(), GetFourth());
	}

	public override string ToString() {
		string separator = ResourceStrings.GetString(-1865220544);
		return $"{FormatPart(GetFirst())}{separator}{FormatPart(GetSecond())}{separator}{FormatPart(GetThird())}{separator}{FormatPart(GetFourth())}";
	}

	/// <summary>
	/// Each part is left-padded with zeros to 8 characters, so all four parts have a fixed width.
	/// </summary>
	private static string FormatPart(uint value) {
		return value.ToString(ResourceStrings.GetString(-1865222575)).PadLeft(8, '0');
	}
}
