/*
 * Base for every rule kind: it requires a non-null selector, orders rules by their selectors'
 * Specificity so they can be sorted, and formats a rule as CSS text through
 * CssFormatWriter.WriteRule.
 */
using System;
using System.IO;
using External.Html.Internal;
using External.Html.Selectors;

namespace External.Html
{
    internal abstract class CssRuleBase : IComparable<CssRuleBase>
	{
	    private readonly ICssSelector selector;

        protected CssRuleBase(ICssSelector selector)
		{
            if (selector == null)
                throw new ArgumentNullException("selector");
            this.selector = selector;
		}

	    public ICssSelector Selector
	    {
	        get { return selector; }
	    }

	    public abstract CssRuleType RuleType { get; }

        public int CompareTo(CssRuleBase other)
		{
			// A null other throws NullReferenceException here.
			return Selector.Specificity.CompareTo(other.Selector.Specificity);
		}

		public override string ToString()
		{
			using (StringWriter sw = new StringWriter())
			{
				CssFormatWriter cssSw = new CssFormatWriter(sw, WriteOptions.None);
				cssSw.WriteRule(this);
				return sw.ToString();
			}
		}
    }
}
