/*
 * Filter on completion: all, completed only, or not completed only.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
    public enum IsComplete
    {
        [DataMember]
        All,
        [DataMember]
        Completed,
        [DataMember]
        NotCompleted
    }
}
