/*
 * Identifies a file store to delete by its numeric id, which is a long.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeleteFileStoreEventData : EventData
	{
		[DataMember]
		public long file_store_id;
	}
}
