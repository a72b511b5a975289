/*
 * Chooses between stopping on error and logging then continuing; FAIL_WITH_EXCEPTION is an alias
 * equal to StopOnError.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum DataFlowErrorBehaviour
    {
        [EnumMember]
        StopOnError,
        [EnumMember]
        LogAndContinue,
        FAIL_WITH_EXCEPTION = StopOnError
    }
}
