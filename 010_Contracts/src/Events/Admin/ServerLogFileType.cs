/*
 * Picks between the server log and the queue log.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public enum ServerLogFileType
	{
		[EnumMember]
		ServerLog,
		[EnumMember]
		QueueLog
	}
}
