/// <summary>
/// Intra prediction partition sizes: I4X4 blocks at 0 and I16X16 at 1.
/// </summary>
internal enum IntraPartition : int {
	I4X4 = 0,
	I16X16 = 1,
}
