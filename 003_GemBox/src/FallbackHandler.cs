/*
 * Overrides the fallback hook to report the options count and return a resource string only when
 * that count isn't positive.
 */
using i8f3db59ff346b9aa;
using yba;

internal sealed class FallbackHandler : hfe
{
	public FallbackHandler()
	{
	}

	protected override string TryGetFallback(bool flag, RenderOptions options, cog context, ref yi state, ref string prefix, ref string suffix, ref int count)
	{
		count = options.mqq;
		if (count > 0)
		{
			return null;
		}
		return Resources.rnp(36603936);
	}
}
