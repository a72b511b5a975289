/*
 * A CSS rule pairing a selector with its properties; the collection is filled once from the given
 * sequence, or created empty when first read.
 */
using System.Collections.Generic;
using External.Html.Selectors;

namespace External.Html
{
    internal sealed class CssRule : CssRuleBase
	{
	    private CssPropertyCollection properties;

		/// <summary>
		/// The cast sends the array to the IEnumerable overload instead of calling this constructor
		/// again.
		/// </summary>
		public CssRule(ICssSelector selector, params CssProperty[] properties)
            : this(selector, (IEnumerable<CssProperty>)properties)
		{
        }

        public CssRule(ICssSelector selector, IEnumerable<CssProperty> properties)
            : base(selector)
		{
		    if (properties != null)
				this.properties = new CssPropertyCollection(properties);
		}

		public override CssRuleType RuleType
		{
			get { return CssRuleType.Rule; }
		}

		public CssPropertyCollection Properties
		{
			get
			{
				if (properties == null)
					properties = new CssPropertyCollection();
				return properties;
			}
		}
	}
}
