/*
 * Base class for constant formula tokens. It answers true from __n3f42068f2c34adae834a08a0, and
 * its SizeInBytes throws NotImplementedException, so any call that reaches this implementation
 * fails.
 */
using System;
using External.NPOI.SS.Formula.PTG;

internal abstract class ConstantPtgBase : Ptg
{
	protected ConstantPtgBase()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool __n3f42068f2c34adae834a08a0()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte SizeInBytes()
	{
		throw new NotImplementedException(StringTable.GetLabel(-535822259));
	}
}
