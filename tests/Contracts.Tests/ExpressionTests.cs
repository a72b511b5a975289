using System.Collections.Generic;
using Contracts.Expressions;
using Contracts.Expressions.Properties;
using Xunit;

namespace Contracts.Tests
{
    public class ExpressionTests
    {
        private static readonly Dictionary<string, object> Vars = new Dictionary<string, object>
        {
            { "name", "Bob" },
            { "user", new Dictionary<string, object> { { "email", "b@x.org" } } },
        };

        [Fact]
        public void FillsVariablesAndIfBlocksOverValuesAndDictionaries()
        {
            var engine = new SimpleExpressionEngine("[", "]") { EnableDictionaryPropertyExpressionInfo = true };
            Assert.Equal("Hi Bob, mail b@x.org: yes",
                engine.ProcessInputForVariables("Hi [name], mail [user.email]: [if name = \"Bob\" and user.email != \"\"]yes[else]no[endif]", Vars));
            Assert.True(engine.IsExpressionTrue("[if name = \"bob\" and !name = \"Al\"][endif]", Vars));
            Assert.True(engine.IsExpressionTrue("[if !name = \"Al\" and name = \"Bob\"][endif]", Vars));
            Assert.False(engine.IsExpressionTrue("[if name = \"Al\" or name = \"Ann\"][endif]", Vars));
            Assert.Equal("[nobody]", engine.ProcessInputForVariables("[nobody]", Vars));
            const string ElseIf = "[if count = \"3\"]three[elseif count = \"4\"]four[elseif count = \"5\"]five[else]other[endif]";
            foreach (var (count, expected) in new[] { ("4", "four"), ("5", "five"), ("9", "other") })
                Assert.Equal(expected, engine.ProcessInputForVariables(ElseIf, new Dictionary<string, object> { { "count", count } }));
        }

        [Fact]
        public void UnclosedBracketInCondition_IsReportedAsParserError()
        {
            var engine = new SimpleExpressionEngine("[", "]");
            var ex = Assert.Throws<ParserException>(() => engine.ProcessInputForVariables("[if (name = \"Bob\"]x[endif]", Vars));
            Assert.Contains("Matching close bracket not found", ex.Message);
        }
    }
}
