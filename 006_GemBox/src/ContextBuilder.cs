/*
 * Runs a fixed build sequence on a ResourceHolder2, where subclasses supply the parts and may skip
 * the run or hook in before and after it.
 */
using System.Diagnostics.CodeAnalysis;

internal abstract class ContextBuilder
{
	#region Base

	readonly ResourceHolder2 holder;

	protected abstract CrossReferenceParser CreateHeader();
	protected abstract RangeInfo CreateFooter();
	protected abstract DocumentHandle CreateHandle();

	private protected ContextBuilder(ResourceHolder2 holder)
	{
		this.holder = holder;
	}

	public ResourceHolder2 GetTarget()
	{
		return holder;
	}

	/// <summary>
	/// Source and cursor are created only when the holder lacks them, so existing ones are kept;
	/// the head is replaced by a new handle on every run that CanExecute allows.
	/// </summary>
	public void Execute()
	{
		if (CanExecute())
		{
			Prepare();

			if (!holder.HasSource())
			{
				holder.SetSource(CreateHeader());
			}

			if (!holder.HasCursor())
			{
				holder.SetCursor(CreateFooter());
			}

			var handle = CreateHandle();
			holder.SetHead(handle);
			Finish();
		}
	}

	protected virtual bool CanExecute() => true;
	protected virtual void Prepare() { }
	protected virtual void Finish() { }

	#endregion
}
