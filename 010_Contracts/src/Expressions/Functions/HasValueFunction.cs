/*
 * Condition function "HasValue": with exactly one parameter, and throwing otherwise, it is true
 * only when that name is in the variable map and its value is non-null with non-whitespace text; a
 * missing key returns false rather than throwing.
 */
using Contracts.Expressions.CommonFunctions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contracts.Expressions.Functions
{
    public class HasValueFunction : IExpressionFunction
    {
        public object Run(List<string> values, Dictionary<string, object> variable_map)
        {
            if (values.Count != 1)
                throw new Exception("Invalid number of parameters for has value!");
            var name = values.First();
            if (!variable_map.ContainsKey(name))
                return false;
            return (string.IsNullOrWhiteSpace(variable_map[name]?.ToString()) == false);
        }

        public string Name => "HasValue";
    }
}
