/*
 * Abstract base for CSS rules: it holds a required selector, orders rules by that selector's
 * specificity, and renders a rule as CSS text through a format writer with no options.
 */
using System;
using System.IO;
using GemBox.Html.Internal;
using GemBox.Html.Selectors;

namespace GemBox.Html
{
	internal abstract class CssRuleBase : IComparable<CssRuleBase>
	{
		#region Public methods and properties
		
		/// <summary>
		/// Lower specificity sorts first, so sorting a list puts the most specific rules last.
		/// </summary>
		public int CompareTo(CssRuleBase other)
		{
			return this.Selector.Specificity.CompareTo(other.Selector.Specificity);
		}
		
		public override string ToString()
		{
			using(StringWriter textWriter = new StringWriter())
			{
				CssFormatWriter cssWriter = new CssFormatWriter(textWriter, WriteOptions.None);
				
				cssWriter.WriteRule(this);
				
				return textWriter.ToString();
			}
		}
		
		#endregion
		
		#region Non-public and internal
		
		protected CssRuleBase(ICssSelector selector)
		{
			if(selector == null)
				throw new ArgumentNullException("selector");
			
			this.Selector = selector;
		}
		
		public ICssSelector Selector
		{
			get;
		}
		
		public abstract CssRuleType RuleType
		{
			get;
		}
		
		#endregion
	}
}
