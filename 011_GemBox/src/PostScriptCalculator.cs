/*
 * Builds a calculator that starts at unit scale and lazily enumerates nodes. A childless node gets
 * a new child, and the parent, when there is one, is yielded before this calculator.
 */
using System.Collections;

internal sealed partial class PostScriptCalculator : PostScriptFunctionBase<CalculatorProgram, CalculatorContext, CalculatorResult>
{
	public PostScriptCalculator()
	{
		scale = 1d;
	}

	private IEnumerable EnumerateChildren(CalculatorNode node)
	{
		// Nothing here runs until the sequence is enumerated. With no parent, a diagnostic is
		// reported and nothing comes before this calculator.
		if (node.GetChildren().Count == 0)
		{
			node.AddChild(CreateChild());
			if (Parent == null)
			{
				Diagnostics.Report(GetName(), false, GetLocation());
			}
			else
			{
				yield return Parent;
			}
		}

		yield return this;
	}

	private sealed partial class OperandState
	{
		public OperandState(StackEntry entry, double value, OperandKind kind)
		{
			this.entry = entry;
			this.value = value;
			this.kind = kind;
		}
	}

	private sealed partial class FlagCapture
	{
		public FlagCapture(bool value)
		{
			this.value = value;
		}
	}
}
