using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// Details specific for cloud archives for display, all files and folders in an archive will be showed.
	/// </summary>
	[Obfuscation(Exclude = true)]
	[DataContract]
	public class CloudArchive {
		/// <summary>
		/// File creation time in UTC format
		/// </summary>
		[DataMember] public DateTime date_created;
		/// <summary>
		/// Name of archive
		/// </summary>
		[DataMember] public string name;
		/// <summary>
		/// Size of archive
		/// </summary>
		[DataMember] public long size;
	}
}
