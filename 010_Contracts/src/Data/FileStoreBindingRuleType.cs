using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// a file store binding rule type
    /// </summary>
    [DataContract]
    public enum FileStoreBindingRuleType
    {
        /// <summary>
        /// this rule matches any entry
        /// </summary>
        [EnumMember]
        CatchAll,
        /// <summary>
        /// this rule matches the folder where a file is placed
        /// </summary>
        [EnumMember]
        FolderPattern,
        /// <summary>
        /// this rule matches the file name being placed
        /// </summary>
        [EnumMember]
        FilePattern
    }
}
