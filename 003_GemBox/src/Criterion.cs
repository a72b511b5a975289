/*
 * Match test over a value, with a CellEvaluator passed in to work with.
 */
using System.Runtime.CompilerServices;

internal interface Criterion
{
    bool TryMatch(
        object value,
        CellEvaluator evaluator
    );
}
