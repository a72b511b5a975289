/*
 * Condition function "Exists", looked up by that name from UnaryBooleanClause: it takes exactly
 * one parameter, throws otherwise, and reports whether that name is a key in the variable map,
 * even when its value is null.
 */
using Contracts.Expressions.CommonFunctions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contracts.Expressions.Functions
{
    public class ExistsFunction : IExpressionFunction
    {
        public object Run(List<string> values, Dictionary<string, object> variable_map)
        {
            if(values.Count != 1)
                throw new Exception("Invalid number of parameters for exists!");
            var name = values.First();
            return variable_map.ContainsKey(name);
        }

        public string Name => "Exists";
    }
}
