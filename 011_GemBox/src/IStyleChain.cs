/*
 * Style entry chain; Append and Prepend return a chain, so callers should keep the returned value
 * instead of relying on the original.
 */
using System.Collections.Generic;

internal interface IStyleChain
{
    StyleEntry GetRun();
    IEnumerable<StyleEntry> GetRuns();
    IStyleChain Append(StyleEntry entry);
    IStyleChain Prepend(StyleEntry entry);
}
