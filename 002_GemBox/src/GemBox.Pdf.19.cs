internal sealed partial class ActionDispatch5<T0, T1, T2, T3, T4> : DelegateChannelBase
{
	public ActionDispatch5(System.Action<T0, T1, T2, T3, T4> handler)
	{
		action = handler;
	}

	/// <summary>
	/// Packs the five arguments into one ValueTuple boxed as object, so a single state value
	/// carries them all; Dispatch unpacks this same tuple type.
	/// </summary>
	public void Enqueue(T0 first, T1 second, T2 third, T3 fourth, T4 fifth, bool flag)
	{
		this.jzp((object)new System.ValueTuple<T0, T1, T2, T3, T4>(first, second, third, fourth, fifth), flag);
	}

	/// <summary>
	/// Exposes the handler given to the constructor as an untyped Delegate.
	/// </summary>
	protected override System.Delegate Handler
	{
		get
		{
			return action;
		}
	}

	protected override void Dispatch(object state)
	{
		// Unboxing needs state to be exactly this tuple type with the same type arguments; any
		// other object, or null, throws.
		System.ValueTuple<T0, T1, T2, T3, T4> values = (System.ValueTuple<T0, T1, T2, T3, T4>)state;
		T0 first = values.Item1;
		T1 second = values.Item2;
		T2 third = values.Item3;
		T3 fourth = values.Item4;
		T4 fifth = values.Item5;
		// Calls the handler with the items in their original argument order.
		action.Invoke(first, second, third, fourth, fifth);
	}
}
internal sealed partial class OptionalChannel<T0> : ValueChannel<T0> where T0 : unmanaged, ISpanElement<T0>
{
	public OptionalChannel(System.Nullable<ChannelId> channelKey, bool isEnabled)
	{
		// A null channelKey is stored as given.
		key = channelKey;
		enabled = isEnabled;
	}
}
internal sealed partial class LatchedChannel<T0> : SpanChannel<T0> where T0 : unmanaged, ISpanElement<T0>
{
	public LatchedChannel(bool isLatched)
	{
		latched = isLatched;
	}
}
internal abstract partial class SpanOperationBase<T0> where T0 : unmanaged, ISpanElement<T0>
{
	protected SpanOperationBase()
	{
	}

	public void Process(TaskContext context, System.Span<T0> destination, System.ReadOnlySpan<T0> left, System.ReadOnlySpan<T0> right, System.ReadOnlySpan<float> factors)
	{
		// Forwards every span unchanged, passing T0 as the explicit type argument.
		this.afvc<T0>(context, destination, left, right, factors);
	}
}
