using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// type of file entry
    /// </summary>
	[DataContract]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	public enum FileType
	{
        /// <summary>
        /// A normal file
        /// </summary>
		[EnumMember]
        Normal = 0, 
        /// <summary>
        /// A linked file
        /// </summary>
		[EnumMember]
        Linked = 1, 
    }
}
