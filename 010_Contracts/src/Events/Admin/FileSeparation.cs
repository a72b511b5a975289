/*
 * Chooses one single file or daily, monthly or yearly file splits.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public enum FileSeparation
	{
		[EnumMember]
		SingleFile,
		[EnumMember]
		Daily,
		[EnumMember]
		Monthly,
		[EnumMember]
		Yearly
	}
}
