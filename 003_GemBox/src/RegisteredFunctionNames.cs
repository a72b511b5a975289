/*
 * Publishes names collected once, when the type initializes, from this type using two label
 * strings.
 */
using System.Collections.Generic;

static class RegisteredFunctionNames
{
    public static readonly IEnumerable<string> RegisteredNames = PropertyRegistry.CollectNames(typeof(RegisteredFunctionNames), new string[] { StringTable.GetLabel(-535462909), StringTable.GetLabel(-535462892) });
}
