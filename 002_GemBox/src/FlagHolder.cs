/// <summary>
/// Stores the constructor's boolean in the inherited aoip field and adds no other behavior.
/// </summary>
internal sealed class FlagHolder<T0> : UnmanagedValueBase<T0> where T0 : unmanaged, IBlittable<T0> {
	public FlagHolder(bool flag) {
		aoip = flag;
	}
}
