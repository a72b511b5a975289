/// <summary>
/// Stores the given boolean in the inherited agpb field on construction.
/// </summary>
internal sealed class ToggleBase<T0> : DecoderBase<T0> where T0 : unmanaged, IConstraint<T0>
{
	public ToggleBase(bool value)
	{
		this.agpb = value;
	}
}
