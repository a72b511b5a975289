/*
 * A CSS rule that nests other rules under one selector; a given list is copied, and otherwise an
 * empty one is created on the first read of Rules.
 */
using System.Collections.Generic;
using GemBox.Html.Selectors;

namespace GemBox.Html
{
	internal sealed class CssRuleGroup : CssRuleBase
	{
		CssRuleBaseCollection rules;
		
		#region Public methods and properties
		
		public CssRuleGroup(ICssSelector selector, params CssRuleBase[] rules)
			: this(selector, (IEnumerable<CssRuleBase>)rules)
		{
		}
		
		public CssRuleGroup(ICssSelector selector, IEnumerable<CssRuleBase> rules)
			: base(selector)
		{
			// Null elements still throw here, through the collection's own checks.
			if(rules != null)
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
				if(this.rules == null)
					this.rules = new CssRuleBaseCollection();
				
				return this.rules;
			}
		}
		
		#endregion
	}
}
