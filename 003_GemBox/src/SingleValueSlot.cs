/*
 * Accepts at most one expression. The first TrySetValue stores it; any later call replaces it with
 * ErrorValue.umy and returns false until Reset. GetValue returns ErrorValue.umv when the slot is
 * empty.
 */
using System.Buffers;
using System.Runtime.CompilerServices;
using GemBox;
using GemBox.Spreadsheet;
using System.Diagnostics.CodeAnalysis;

internal sealed class SingleValueSlot
	: IFormulaSink
{
	public SingleValueSlot() 
	{
	}
	public void Reset()
	{
		this.value = null;
	}
	public bool TrySetValue(Expression a) 
	{
		if (this.value == null) 
		{
			this.value = a;
		}
		else
		{
			this.value = ErrorValue.umy;
			return false;
		}
		return true;
	}
	public Expression GetValue()
	{
		if (this.value == null)
		{
			return ErrorValue.umv;
		}
		return this.value;
	}
	private Expression value;
}
