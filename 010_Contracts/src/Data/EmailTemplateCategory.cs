using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Category of a email template
    /// </summary>
    [DataContract]
    public enum EmailTemplateCategory
    {
        /// <summary>
        /// File related email
        /// </summary>
        [EnumMember]
        File = 0,
        /// <summary>
        /// task related email
        /// </summary>
        [EnumMember]
        Task,
        /// <summary>
        /// TD project related email
        /// </summary>
        [EnumMember]
        TDProject,
        /// <summary>
        /// Project related email
        /// </summary>
        [EnumMember]
        Project,
        /// <summary>
        /// User related email
        /// </summary>
        [EnumMember]
        User,
        /// <summary>
        /// Folder related email
        /// </summary>
        [EnumMember]
        Folder,
        /// <summary>
        /// note related email
        /// </summary>
        [EnumMember]
        Note,
        /// <summary>
        /// Forum related email
        /// </summary>
        [EnumMember]
        Forum,
        /// <summary>
        /// email contains general placeholders only
        /// </summary>
        [EnumMember]
        General,
        /// <summary>
        /// workflow related
        /// </summary>
        [EnumMember]
        Workflow,
        /// <summary>
        /// Report generation related
        /// </summary>
        [EnumMember]
        Report,
        /// <summary>
        /// Collaborator email
        /// </summary>
        [EnumMember]
        Collaborator,
		/// <summary>
		/// Issue email
		/// </summary>
		[EnumMember]
		Issue,
        /// <summary>
        /// Form email
        /// </summary>
        [EnumMember]
		Form,
        /// <summary>
        /// Custom email
        /// </summary>
        [EnumMember]
        Custom = 999
    }
}
