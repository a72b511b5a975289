/*
 * A CSS rule that pairs one selector with a list of properties; a given list is copied, and
 * otherwise an empty one is created on the first read of Properties.
 */
using System.Collections.Generic;
using GemBox.Html.Selectors;

namespace GemBox.Html
{
	internal sealed class CssRule : CssRuleBase
	{
		CssPropertyCollection properties;
		
		#region Public methods and properties
		
		public CssRule(ICssSelector selector, params CssProperty[] properties)
			: this(selector, (IEnumerable<CssProperty>)properties)
		{
		}
		
		public CssRule(ICssSelector selector, IEnumerable<CssProperty> properties)
			: base(selector)
		{
			// A null sequence, including a null params array, leaves the field unset, so
			// Properties later creates an empty collection.
			if(properties != null)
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
				if(this.properties == null)
					this.properties = new CssPropertyCollection();
				
				return this.properties;
			}
		}
		
		#endregion
	}
}
