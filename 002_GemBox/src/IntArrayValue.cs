/*
 * Carries an int array as coding parameters reporting mode 3. The untyped SetValue casts its
 * argument to Int32[], so any other type throws InvalidCastException, while null is stored as is.
 */
using System;

internal sealed class IntArrayValue : CodingParameters
{
	
	public Int32[] Values;
	public IntArrayValue()
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override Int32 GetMode()
	{
		return 3;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override Object GetValue()
	{
		return this.Values;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override void SetValue(Object obj)
	{
		this.Values = (Int32[])obj;
	}
	
	public Int32[] GetValues()
	{
		return this.Values;
	}
	
	public void SetValues(Int32[] obj)
	{
		this.Values = obj;
	}
}
