/*
 * Abstract base that stores an owning BorderSide and an integer index for derived classes to use.
 */
using System;

internal abstract class ElementBase
{
	protected internal BorderSide owner;
	protected internal int index;

	protected internal ElementBase(BorderSide owner, int index)
	{
		this.owner = owner;
		this.index = index;
	}

	protected internal static readonly string NewLine = Environment.NewLine;
}
