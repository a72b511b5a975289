/*
 * Holds two data contract enums: the file operations an event can carry, and the hash modes.
 */
using System.Runtime.Serialization;

using Contracts.Data;
using Contracts.IO;

namespace Contracts.Events
{
	[DataContract]
	public enum FileOperation
	{
		[EnumMember ]
		AddFile,
		[EnumMember ]
		DeleteFile,
		[EnumMember ]
		CheckOutFile,
		[EnumMember ]
		CheckInFile,
		[EnumMember ]
		MoveFile,
		[EnumMember ]
		CheckInFileAttributesOnly,
		[EnumMember ]
		RenameFile,
		[EnumMember ]
		RestoreFile,
		[EnumMember ]
		CopyFile,
		[EnumMember ]
		CopyToNewVersion
	}

	/// <summary>
	/// HashMode pairs two choices, own or associated file and local or server, which gives its four
	/// members.
	/// </summary>
	[DataContract]
	public enum HashMode
	{
		[EnumMember]
		OwnFileLocal,
		[EnumMember]
		AssociatedFileLocal,
		[EnumMember]
		OwnFileServer,
		[EnumMember]
		AssociatedFileServer
	}

}
