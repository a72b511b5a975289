/*
 * Stores an hhc value and returns it by reference, so callers can change the stored value in
 * place. Releaser calls bnro on that stored value.
 */
using System.Diagnostics;

internal abstract class HandleHolder : acj
{
	internal sealed class Releaser : HandleHolder
	{
		public Releaser(hhc dimensionsInfo)
			: base(dimensionsInfo)
		{
		}
		protected override void Release()
		{
			GetHandle().bnro();
		}
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private hhc handle;
	protected HandleHolder(hhc dimensionsInfo)
	{
		handle = dimensionsInfo;
	}
	public ref hhc GetHandle()
	{
		return ref handle;
	}
}
