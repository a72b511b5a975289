/*
 * Builds a list of states from an expression, each state being a set of nodes with a per-symbol
 * transition table, by repeatedly expanding states that have not been processed yet. Index 0 is a
 * state with an empty set, and index 1 is the start state built from the expression's
 * CollectTrueSet.
 */
using System.Collections.Generic;

internal static class GlyphPartitioner
{
    internal static readonly dmf DefaultComparer = new dmf();

    public static IEnumerable<dax> Partition(IExpression expression, int symbolCount)
    {
        var composite = new CompositeExpression(expression, DefaultComparer);
        composite.VisitChildren();

        var initial = new dax(new HashSet<INode>(), symbolCount);
        var start = new dax(composite.CollectTrueSet(), symbolCount);
        var states = new List<dax> { initial, start };

        // Index 0 is skipped, so the empty state never gets transitions. Each pass picks the first
        // unprocessed state and marks it with akvc(true) before expanding it; the loop ends when
        // no such state is left.
        while (true)
        {
            dax pending = null;
            for (int i = 1; i < states.Count; i++)
            {
                if (!states[i].akvb())
                {
                    pending = states[i];
                    break;
                }
            }

            if (pending == null)
                break;

            pending.akvc(true);

            for (int symbol = 0; symbol < symbolCount; symbol++)
            {
                var next = new HashSet<INode>();
                // The next set is the union of what each integer leaf equal to the symbol
                // contributes; if no leaf matches, no transition is recorded for that symbol.
                foreach (INode node in pending.akuy())
                {
                    if (node is IntegerNode leaf && leaf.GetValue() == symbol)
                        SetOperations.bswh(next, node.__nec989a51958d9da69adab9e5());
                }

                if (next.Count != 0)
                {
                    int target = -1;
                    for (int j = 0; j < states.Count; j++)
                    {
                        // An existing state with a matching set is reused; otherwise a new state
                        // is appended and expanded in a later pass.
                        if (SetOperations.bswi(next, states[j].akuy()))
                        {
                            target = j;
                            break;
                        }
                    }

                    if (target == -1)
                    {
                        states.Add(new dax(next, symbolCount));
                        target = states.Count - 1;
                    }

                    pending.akva()[symbol] = target;
                }
            }
        }

        return states;
    }
}
