/*
 * Exposes DataValue.CompareValues as an IComparer, using the context fixed at construction for
 * every comparison.
 */
using System.Collections;
using GemBox.Document;

internal sealed class ComparerAdapter : IComparer
{
	private readonly EvaluationContext2 context;

	public ComparerAdapter(EvaluationContext2 context) => this.context = context;

	public int Compare(object x, object y) => DataValue.CompareValues(x, y, context);
}
