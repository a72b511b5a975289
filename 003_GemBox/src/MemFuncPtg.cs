/*
 * A formula token that carries only a 16-bit subexpression length. It is read as an unsigned short
 * and written as one token byte followed by that short, matching its size of 3. It contributes no
 * text to formula strings, and Copy duplicates the length.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using External.NPOI.SS.Formula.PTG;

internal sealed class MemFuncPtg : OperandPtg
{
	[SpecialName]
	public override int Size()
	{
		return 3;
	}

	public override void WriteTo(BiffWriter output)
	{
		// The token byte is 41 plus the class returned by GetPtgClass.
		output.WriteByte(41 + GetPtgClass());
		output.WriteShort(subexpressionLength);
	}

	public override string ToFormulaString()
	{
		return string.Empty;
	}

	[SpecialName]
	public override byte ValueClass()
	{
		return 0;
	}

	public int GetValue()
	{
		return subexpressionLength;
	}

	public int GetRawValue()
	{
		return subexpressionLength;
	}

	public MemFuncPtg(IBinaryReader input)
		: this(input.ReadUShort())
	{
	}

	public MemFuncPtg(int subexpressionLengthValue)
	{
		subexpressionLength = subexpressionLengthValue;
	}

	private MemFuncPtg()
	{
	}

	public override object Copy()
	{
		return new MemFuncPtg
		{
			subexpressionLength = subexpressionLength
		};
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int subexpressionLength;
}
