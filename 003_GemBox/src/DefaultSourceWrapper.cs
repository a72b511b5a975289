/*
 * Wraps a dxd source in gvs, pairing it with a newly created iyb.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

sealed class DefaultSourceWrapper : gvs<dxd>
{
	public DefaultSourceWrapper(dxd source)
		: base(source, new iyb())
	{
	}
}
