/*
 * Creates an OptionsBase through its parameterless constructor and adds nothing to it.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

sealed class DefaultNode : OptionsBase
{
	public DefaultNode()
		: base()
	{
	}
}
