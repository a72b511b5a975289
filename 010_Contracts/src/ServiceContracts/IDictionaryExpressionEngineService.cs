/*
 * Contract that resolves a placeholder to a string, or an input to an object, using named inputs
 * and a database.
 */
using System.Collections.Generic;
using Contracts.Databases;

namespace Contracts.ServiceContracts
{
    public interface IDictionaryExpressionEngineService
    {
        string GetResolvedValue(string placeholder, Dictionary<string, object> inputs, IDatabase db, bool throw_if_missing = false);
        object GetAsObject(string input, Dictionary<string, object> variables, IDatabase db);
    }
}
