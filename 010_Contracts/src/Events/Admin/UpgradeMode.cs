/*
 * Four upgrade modes that serialize by member name, so renaming one changes what is sent.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public enum UpgradeMode
	{
        [EnumMember]
        ServerUpload,
        [EnumMember]
        ServerSelect,
        [EnumMember]
        FileSystem,
		[EnumMember]
		Web
	}
}
