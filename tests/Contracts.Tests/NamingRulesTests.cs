using System.Collections.Generic;
using Contracts.Data;
using Xunit;

namespace Contracts.Tests
{
    public class NamingRulesTests
    {
        [Fact]
        public void ParsesTagsRebuildsNameFromComponentsAndValidatesMasks()
        {
            Assert.Equal(new Dictionary<string, bool> { { "[Project]", false }, { "(Counter:3)", true } },
                NamingRulesHelper.GetTagParts("[Project]-(Counter:3)-Drawing"));

            var rule = new NamingRule
            {
                components = new List<NamingRuleComponent>
                {
                    new NamingRuleComponent("P-", NamingRuleComponentType.FixedText),
                    new NamingRuleComponent("Counter:3", NamingRuleComponentType.ServerProcessedCounter),
                    new NamingRuleComponent("", NamingRuleComponentType.FileName),
                }
            };
            Assert.Equal("P-###plan.dwg", NamingRulesHelper.RebuildNameWithExtFromComponents("plan.dwg", rule, false, placeholders_for_unresolved: true));
            Assert.Equal("P-[Counter:3]plan", NamingRulesHelper.RebuildNameFromComponents("plan", rule, false));
            Assert.True(NamingRulesHelper.IsMaskValueValid("LL00", "AB12"));
            Assert.False(NamingRulesHelper.IsMaskValueValid("LL00", "A-12"));
        }
    }
}
