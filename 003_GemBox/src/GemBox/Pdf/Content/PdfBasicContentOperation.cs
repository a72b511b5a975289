/*
 * Pairs a content operator with its operand list and gives the pair value semantics. Two
 * operations are equal when their operators match and their operands are equal one by one, and the
 * hash is built from the same parts. An empty operand list is stored as null, yet Operands still
 * returns the shared Empty list.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

internal readonly struct PdfBasicContentOperation : IEquatable<PdfBasicContentOperation>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfBasicContentOperandList operands;

	public PdfContentOperator Operator { get; }

	public PdfBasicContentOperation(PdfContentOperator @operator, PdfBasicContentOperandList operands)
	{
		this.Operator = @operator;
		// Normalizing here keeps Equals, GetHashCode and ToString from telling an empty list apart
		// from none.
		this.operands = (operands != null) && (operands.Count > 0) ? operands : null;
	}

	public PdfBasicContentOperandList Operands => this.operands ?? PdfBasicContentOperandList.Empty;

	public override string ToString()
	{
		if (this.operands == null)
		{
			return this.Operator.ToString();
		}

		var stringBuilder = StringBuilderCache.Acquire();

		for (int i = 0, n = this.operands.Count; i < n; ++i)
		{
			// Operands come before the operator, each followed by a space, so two operands print
			// as "a b op".
			stringBuilder.Append(this.operands[i]).Append(' ');
		}

		stringBuilder.Append(this.Operator);

		return StringBuilderCache.ReleaseAndToString(stringBuilder);
	}

	public bool Equals(PdfBasicContentOperation other)
	{
		if (this.Operator != other.Operator)
		{
			return false;
		}

		// A null here means no operands, so equality needs the other side to have none as well.
		if (this.operands == null)
		{
			return other.operands == null;
		}

		if (other.operands == null || (this.operands.Count != other.operands.Count))
		{
			return false;
		}

		for (int i = 0, n = this.operands.Count; i < n; ++i)
		{
			if (!this.operands[i].Equals(other.operands[i]))
			{
				return false;
			}
		}

		return true;
	}

	public override bool Equals(object? obj)
	{
		return obj is PdfBasicContentOperation operation && this.Equals(operation);
	}

	public override int GetHashCode()
	{
		var hashCode = new System.HashCode();

		hashCode.Add(this.Operator.GetHashCode());

		if (this.operands != null)
		{
			for (int i = 0, n = this.operands.Count; i < n; ++i)
			{
				hashCode.Add(this.operands[i].GetHashCode());
			}
		}

		return hashCode.ToHashCode();
	}
}
