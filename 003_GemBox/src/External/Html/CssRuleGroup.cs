/*
 * A rule whose selector applies to a nested list of child rules, which may be groups too; the list
 * is copied or created empty on first read.
 */
using System.Collections.Generic;
using External.Html.Selectors;

namespace External.Html
{
    internal sealed class CssRuleGroup : CssRuleBase
	{
	    private CssRuleBaseCollection rules;

        /// <summary>
        /// The cast picks the IEnumerable overload rather than recursing into this one.
        /// </summary>
        public CssRuleGroup(ICssSelector selector, params CssRuleBase[] rules)
            : this(selector, (IEnumerable<CssRuleBase>)rules)
		{
		}

        public CssRuleGroup(ICssSelector selector, IEnumerable<CssRuleBase> rules)
            : base(selector)
		{
		    if (rules != null)
				this.rules = new CssRuleBaseCollection(rules);
		}

		public override CssRuleType RuleType
		{
			get { return CssRuleType.Group; }
		}

		public CssRuleBaseCollection Rules
		{
			get
			{
				if (rules == null)
					rules = new CssRuleBaseCollection();
				return rules;
			}
		}
	}
}
