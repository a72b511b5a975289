/*
 * A Brush5 solver that finds nothing: TrySolve always returns false and leaves dest untouched,
 * whatever interval is given.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal sealed class NoOpRootSolver : Brush5
{
    public NoOpRootSolver()
    {
    }

    public override bool TrySolve(double lower, double upper, Span<double> dest)
    {
        return false;
    }
}
