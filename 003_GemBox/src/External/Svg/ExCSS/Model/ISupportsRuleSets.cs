/*
 * Lets an implementing type expose a mutable List of RuleSet items through one getter.
 */
using System.Collections.Generic;


namespace External.Svg.ExCSS.Model
{
	internal interface ISupportsRuleSets
	{
		List<RuleSet> RuleSets { get; }
	}
}
