/*
 * A FlagHolder subtype that adds nothing beyond a public parameterless constructor.
 */
using System.Runtime.Versioning;

#nullable enable

internal sealed class DefaultContext : FlagHolder
{
	public DefaultContext()
	{
	}
}
