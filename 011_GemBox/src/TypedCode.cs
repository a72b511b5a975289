/// <summary>
/// Generic CodeBase whose constructor passes the input, cast to ushort, to the base.
/// </summary>
internal sealed class TypedCode<T> : CodeBase
{
	internal TypedCode(ArrayInput input)
		: base((ushort)input)
	{
	}
}
