// Hash-code builder the value types use (Combine for fixed fields, Add/ToHashCode for a running hash), over System.HashCode.
using System;

internal struct HashBuilder
{
	private HashCode hash;

	public void Add<T>(T value) => hash.Add(value);

	public int ToHashCode() => hash.ToHashCode();

	public static int Hash<T>(T value) => HashCode.Combine(value);

	public static int Combine<T1>(T1 v1) => HashCode.Combine(v1);
	public static int Combine<T1,T2>(T1 v1, T2 v2) => HashCode.Combine(v1, v2);
	public static int Combine<T1,T2,T3>(T1 v1, T2 v2, T3 v3) => HashCode.Combine(v1, v2, v3);
	public static int Combine<T1,T2,T3,T4>(T1 v1, T2 v2, T3 v3, T4 v4) => HashCode.Combine(v1, v2, v3, v4);
	public static int Combine<T1,T2,T3,T4,T5>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5) => HashCode.Combine(v1, v2, v3, v4, v5);
	public static int Combine<T1,T2,T3,T4,T5,T6>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6) => HashCode.Combine(v1, v2, v3, v4, v5, v6);
	public static int Combine<T1,T2,T3,T4,T5,T6,T7>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7);
	public static int Combine<T1,T2,T3,T4,T5,T6,T7,T8>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7, T8 v8) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7, v8);
}
