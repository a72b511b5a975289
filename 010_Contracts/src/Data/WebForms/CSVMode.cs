/*
 * CSV output either starts a new file (0) or appends (1).
 */
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
    public enum CSVMode
    {
        [DataMember]
        NewFile,
        [DataMember]
        Append
    }
}
