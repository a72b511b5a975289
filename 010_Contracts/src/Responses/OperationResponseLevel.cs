/*
 * Levels of an operation response, with Ok as zero, the default value.
 */
using System.Reflection;

namespace Contracts.Responses
{
    [Obfuscation(Exclude =true, ApplyToMembers = true)]
	public enum OperationResponseLevel
	{
		Ok,
		Warning,
		Error,
		Information
	}
}
