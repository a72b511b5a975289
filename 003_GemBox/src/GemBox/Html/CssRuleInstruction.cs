/*
 * A CSS rule that carries one non-empty instruction string instead of properties or nested rules.
 */
using System;
using GemBox.Html.Selectors;

namespace GemBox.Html
{
	internal sealed class CssRuleInstruction : CssRuleBase
	{
		string instruction;
		
		#region Public methods and properties
		
		public CssRuleInstruction(ICssSelector selector, string instruction)
			: base(selector)
		{
			// Assigning through the setter makes a null or empty instruction fail at construction
			// with InvalidOperationException rather than ArgumentException.
			this.Instruction = instruction;
		}
		
		public override CssRuleType RuleType
		{
			get { return CssRuleType.Instruction; }
		}
		
		public string Instruction
		{
			get
			{
				return this.instruction;
			}
			set
			{
				if(string.IsNullOrEmpty(value))
					throw new InvalidOperationException("Instruction cannot be null or empty.");
				
				this.instruction = value;
			}
		}
		
		#endregion
	}
}
