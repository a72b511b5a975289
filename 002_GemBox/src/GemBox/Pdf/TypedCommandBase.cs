/*
 * Stores the constructor's context as a typed target; GetTarget returns it as T0, and
 * GetInnerHandle returns the same object as IContext.
 */
using System.Runtime.CompilerServices;

namespace GemBox.Pdf;

internal abstract class TypedCommandBase<T0> : ContextBase where T0 : IContext
{
	private T0 target;

	protected TypedCommandBase(T0 context, ContextOptions options)
		: base(context, options)
	{
		SetTarget(context);
	}

	public T0 GetTarget()
	{
		return target;
	}

	private void SetTarget(T0 value)
	{
		target = value;
	}

	[SpecialName]
	protected override IContext GetInnerHandle()
	{
		return GetTarget();
	}
}
