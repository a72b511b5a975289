/*
 * A rule carrying a single instruction string beside its selector, kept non-null and non-empty.
 */
using System;
using External.Html.Selectors;

namespace External.Html
{
    internal sealed class CssRuleInstruction : CssRuleBase
	{
	    private string instruction;

		public CssRuleInstruction(ICssSelector selector, string instruction)
            : base(selector)
		{
			// Going through the setter applies the same check at construction; whitespace-only
			// text is accepted.
			Instruction = instruction;
		}

		public override CssRuleType RuleType
		{
			get { return CssRuleType.Instruction; }
		}

		public string Instruction
		{
			get { return instruction; }
			set
			{
			    if (String.IsNullOrEmpty(value))
				    throw new InvalidOperationException("Rule instruction must not be null or empty.");
				instruction = value;
			}
		}
	}
}
