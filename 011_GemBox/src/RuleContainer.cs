/*
 * A rule filter of kind RuleKind.Rule that holds a RuleList built from the given items. With null
 * items, including a null params array, GetRules creates an empty list on first call, so it never
 * returns null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
internal sealed class RuleContainer : RuleFilterBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RuleList rules;

    public RuleContainer(IScopeResolver resolver, params RuleItem[] items) : this(resolver, (IEnumerable<RuleItem>)items)
    {
    }

    public RuleContainer(IScopeResolver resolver, IEnumerable<RuleItem> items) : base(resolver)
    {
        if (items is not null)
        {
            rules = new(items);
        }
    }

    [SpecialName]
    public override RuleKind Category() => RuleKind.Rule;

    public RuleList GetRules()
    {
        return rules ??= new();
    }
}
