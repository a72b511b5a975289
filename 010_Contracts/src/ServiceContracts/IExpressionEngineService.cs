/*
 * Contract that evaluates a property expression against named inputs, returning a bool and the
 * result through an out value. It can also expand a whole input string.
 */
using System.Collections.Generic;
using Contracts.Expressions.Properties;

namespace Contracts.ServiceContracts
{
    public interface IExpressionEngineService
    {
        bool Process(Dictionary<string, object> inputs, string property_expression, out PropertyExpressionInfo value, bool return_blank_on_no_match = false);
        string ProcessMany(Dictionary<string, object> inputs, string input_string);
    }
}
