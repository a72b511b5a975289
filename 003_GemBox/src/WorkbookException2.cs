/*
 * Exception deriving from RenderException, passing the message and an optional inner exception to
 * the base.
 */
using System;

internal sealed class WorkbookException2 : RenderException
{
    public WorkbookException2(string ex) : base(ex)
    {
    }

    public WorkbookException2(string ex, Exception inner) : base(ex, inner)
    {
    }
}
