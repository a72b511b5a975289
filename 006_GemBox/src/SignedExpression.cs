/*
 * A unary formula node that applies a plus, minus or percent sign to a single operand. Rendering
 * puts + or - before the operand text and % after it. Evaluation either maps the sign over each
 * element of the operand or applies it to a single value. Simplification reduces the operand first
 * and collapses the node into a literal when the reduced operand has no token kind.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class SignedExpression : DataValue
{
	
	private SignKind sign;

	
	private DataValue? operand;

	
	public SignedExpression(SignKind value, DataValue operand)
	{
		SetSign(value);
		SetOperand(operand);
	}

	
	public SignKind Sign()
	{
		return sign;
	}

	
	private void SetSign(SignKind value)
	{
		sign = value;
	}

	
	public DataValue Operand()
	{
		return operand;
	}

	
	private void SetOperand(DataValue value)
	{
		operand = value;
	}

	
	[SpecialName]
	public override FormulaTokenKind __n515aeffa615272663cf5f324()
	{
		return FormulaTokenKind.Unary;
	}

	
	internal override void __n25117ecadde28658a781c3e4(StringBuilder text, bool isStart, bool isEnd, EvaluationContext2 context)
	{
		// A leading space is written only when this node both starts and ends the rendered text.
		if (isStart && isEnd)
		{
			text.Append(' ');
		}
		switch (Sign())
		{
		case SignKind.Positive:
			text.Append('+');
			break;
		case SignKind.Negative:
			text.Append('-');
			break;
		}
		// The operand is always rendered as not being the start, whatever isStart was.
		Operand().__n25117ecadde28658a781c3e4(text, isStart: false, isEnd, context);
		if (Sign() == SignKind.Percentage)
		{
			text.Append('%');
		}
	}
	
	
	public override object? GetRawValue(EvaluationContext2 context)
	{
		if (context.__n80dfe442987e0961ba3b96d5())
		{
			return EvaluateMapped(context);
		}
		
		return Evaluate(Operand(), Sign(), context);
	}
	
	
	public object EvaluateMapped(EvaluationContext2 context)
	{
		// Each element of the operand is evaluated with the same sign, and the results are lifted
		// back into an array-shaped value.
		return ArrayLifter.Lift(Operand().AsEnumerable(context), (DataValue e) => Evaluate(e, Sign(), context));
	}

	
	/// <summary>
	/// Negative negates the operand's numeric value and Percentage divides it by 100, so 50 gives
	/// 0.5. Positive returns the scalar value without numeric conversion. Any other sign throws.
	/// </summary>
	public static object? Evaluate(DataValue operand, SignKind value, EvaluationContext2 date1904)
	{
		switch (value)
		{
		case SignKind.Negative:
			return -operand.__nb6a3bcf3c47260a944ceecfd(date1904);
		case SignKind.Positive:
			return operand.GetScalarValue(date1904);
		case SignKind.Percentage:
			return operand.__nb6a3bcf3c47260a944ceecfd(date1904) / 100.0;
		default:
			throw new InvalidOperationException();
		}
	}

	
	public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context)
	{
		// If the simplified operand still has a token kind other than None, the signed node is
		// rebuilt around it. Otherwise the whole node is evaluated and replaced by a literal.
		var value = Operand().__n29df70754faffc281e533d15(context);
		if (value.__n515aeffa615272663cf5f324() != FormulaTokenKind.None)
		{
			return new SignedExpression(Sign(), value);
		}
		return new LiteralExpression(GetRawValue(context));
	}

	
	public override IEnumerable<DataValue> GetChildren()
	{
		yield return Operand();
	}

	
	private bool EqualsCore(SignedExpression other)
	{
		return Sign() == other.Sign() && object.Equals(Operand(), other.Operand());
	}

	
	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		
		if (this == obj)
		{
			return true;
		}
		
		return obj is SignedExpression other && EqualsCore(other);
	}

	
	public override int GetHashCode()
	{
		// Combines the same two parts that EqualsCore compares, the sign and the operand.
		return HashCombiner.Of<int, int>((int)Sign(), Operand().GetHashCode());
	}
}
#pragma warning restore
