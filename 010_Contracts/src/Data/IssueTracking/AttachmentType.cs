/*
 * Issue attachment kinds, each carrying a display Description; None is value 0 and so the enum
 * default.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contracts.Data.IssueTracking
{
    public enum AttachmentType
    {
        [DataMember]
        [Description("None")]
        None,
        [DataMember]
        [Description("File")]
        File,
        [DataMember]
        [Description("oblazo Model Project")]
        TdModel,
        [DataMember]
        [Description("Managed Folder")]
        ManagedFolder
    }
}
