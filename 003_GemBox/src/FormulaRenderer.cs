/*
 * Turns a token array in postfix order into formula text by running a string stack. Operands and
 * references push their text, and operators and some attribute tokens pop their operands and push
 * the combined text. Parentheses wrap the top entry. The array must reduce to exactly one string,
 * or an exception is thrown.
 */
using System;
using System.Collections;
using External.NPOI.SS.Formula.PTG;

internal sealed class FormulaRenderer
{
	public FormulaRenderer()
	{
	}

	public static string Render(IFormulaResolver2 resolver, Ptg[] ptgs, int? row, int? column)
	{
		// A null or empty token array is rejected before any stack work.
		if (ptgs == null || ptgs.Length == 0)
		{
			throw new ArgumentException(StringTable.GetLabel(-535695231));
		}
		Stack stack = new Stack();
		for (int index = 0; index < ptgs.Length; index++)
		{
			Ptg ptg = ptgs[index];
			// MemPtgGroup, MemFuncPtg and MemErrPtg tokens add no text and are skipped.
			if (!(ptg is MemPtgGroup) && !(ptg is MemFuncPtg) && !(ptg is MemErrPtg))
			{
				if (ptg is ParenthesisPtg)
				{
					// Wraps the most recent operand in the two labels without changing the stack
					// depth.
					string text = (string)stack.Pop();
					stack.Push(StringTable.GetLabel(-535621360) + text + StringTable.GetLabel(-535621368));
					continue;
				}
				if (ptg is AttrPtg)
				{
					AttrPtg attrPtg = (AttrPtg)ptg;
					// These attribute kinds only affect evaluation and are skipped. Any kind not
					// matched by the checks below throws.
					if (attrPtg.agof() || attrPtg.agoh() || attrPtg.agom() || attrPtg.agol() || attrPtg.agoe())
					{
						continue;
					}
					if (attrPtg.agoi())
					{
						// Takes agot() operands and pushes the text that agos builds from them.
						string[] operands = PopOperands(stack, attrPtg.agot());
						stack.Push(attrPtg.agos(operands));
						continue;
					}
					if (attrPtg.agon())
					{
						continue;
					}
					throw new Exception(StringTable.GetLabel(-535695187) + attrPtg.ToString());
				}
				if (ptg is IRefToken)
				{
					IRefToken refToken = (IRefToken)ptg;
					stack.Push(refToken.__n150fb85bbc16ee227d8c26fe(resolver));
					continue;
				}
				if (!(ptg is OperationPtg))
				{
					IFormulaText formulaText = ptg as IFormulaText;
					// Position-relative text is used only when both row and column are given.
					// Otherwise the token formats itself.
					if (formulaText != null && row.HasValue && column.HasValue)
					{
						stack.Push(formulaText.FormatReference(row.Value, column.Value, resolver.PtgFormat));
					}
					else
					{
						stack.Push(ptg.ToFormulaString());
					}
					continue;
				}
				OperationPtg operationPtg = (OperationPtg)ptg;
				// Pops as many operands as the operator reports and pushes its rendered text.
				string[] operationOperands = PopOperands(stack, operationPtg.__n0b7b7bed0c753675d53c84e2());
				stack.Push(operationPtg.ToFormulaString(operationOperands));
			}
		}
		// Zero entries left, or more than one, means the tokens did not reduce to a single
		// expression.
		if (stack.Count == 0)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535695146));
		}
		string result = (string)stack.Pop();
		if (stack.Count != 0)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535695108));
		}
		return result;
	}

	private static string[] PopOperands(Stack stack, int count)
	{
		string[] operands = new string[count];
		// Fills the array from the end so the operands keep their pushed order. With "A" then "B"
		// on the stack and count 2, the result is ["A","B"].
		for (int index = count - 1; index >= 0; index--)
		{
			if (stack.Count == 0)
			{
				// The message reports the expected count and how many operands were found before
				// the stack ran out.
				throw new InvalidOperationException(StringTable.GetLabel(-535695341) + count + StringTable.GetLabel(-535695267) + (count - index - 1) + StringTable.GetLabel(-535621368));
			}
			operands[index] = (string)stack.Pop();
		}
		return operands;
	}
}
