using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// enumeration describing the different changes that may occur on a file
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public enum FileChangeType
    {
        /// <summary>
        /// something went wrong in the web service when populating this - 
        /// if this value is sent then the designated web service should generate an email with the content of the entire message
        /// and send it to support
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// new file was created
        /// </summary>
        [EnumMember]
        Add = 1,
        /// <summary>
        /// new revision was added to an existing document
        /// </summary>
        [EnumMember]
        Change = 2,
        /// <summary>
        /// file was deleted
        /// </summary>
        [EnumMember]
        Delete = 3,
        /// <summary>
        /// proper history move event - this is not sent as a set of delete + add events but as history move
        /// </summary>
        [EnumMember]
        Move = 4,
        /// <summary>
        /// rename event - this is not a delete followed by add but a history rename
        /// </summary>
        [EnumMember]
        Rename = 5,
        /// <summary>
        /// similar to add but used for external references listing and not service module sent add files
        /// </summary>
        [EnumMember]
        Replicate = 6, 
        /// <summary>
        /// when a file that was previously deleted has been restored (from the Team Connect restore function)
        /// </summary>
        [EnumMember]
        Restore = 7,
        /// <summary>
        /// file was copied. the new file is logged as ADD so not much information is sent internally for this, the reason
        /// is that in some cases we do not know yet if a file was copied or it was created... we get the information later.
        /// </summary>
        [EnumMember]
        Copy = 8,
        /// <summary>
        /// like change by the attributes are changed
        /// </summary>
        [EnumMember]
        ChangeAttributes = 9
    }
}
