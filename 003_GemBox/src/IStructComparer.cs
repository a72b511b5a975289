/// <summary>Struct comparer.</summary>
internal interface IStructComparer<T0, T1> where T0 : struct where T1 : struct
{
	/// <summary>Compares two values.</summary>
	int Compare(in T0 a, in T1 b);
}
