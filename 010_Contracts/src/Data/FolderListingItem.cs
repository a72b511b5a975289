/*
 * Data contract for one entry in a folder listing: its entity type, name, timestamps and size.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class FolderListingItem
	{
		[DataMember]
		public EntityType	Type		{ get; set; }
		[DataMember]
		public string		Name		{ get; set; }
		[DataMember]
		public DateTime?	LastChange	{ get; set; }
		/// <summary>
		/// Unlike the other timestamps and Size, LastModified is not nullable, so it always holds a
		/// value, which is DateTime.MinValue when it was never set.
		/// </summary>
		[DataMember]
		public DateTime		LastModified{ get; set; }
		[DataMember]
		public DateTime?	Created		{ get; set; }
		[DataMember]
		public Int64?		Size		{ get; set; }
	}
}
