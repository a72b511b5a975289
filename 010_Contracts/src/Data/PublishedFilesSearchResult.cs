/*
 * One row of a published-files search, returned as a data contract that mixes the file's details
 * with its creator. TotalRows is carried on each row rather than in a separate wrapper type.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class PublishedFilesSearchResult
	{
		[DataMember]
		public long PublishedID { get; set; }

		[DataMember]
		public EntityID FileID { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public string FileName { get; set; }

		[DataMember]
		public bool HasPassword { get; set; }

		[DataMember]
		public DateTime CreatedDate { get; set; }

		[DataMember]
		public DateTime AvailableUntil { get; set; }

		[DataMember]
		public EntityID CreatedByID { get; set; }

		[DataMember]
		public string CreatedByName { get; set; }

		/// <summary>
		/// ActualSize is a long, so sizes beyond int range still fit.
		/// </summary>
		[DataMember]
		public long ActualSize { get; set; }

		[DataMember]
		public bool IsPackage { get; set; }

		[DataMember]
		public bool Active { get; set; }

		[DataMember]
		public int TotalRows { get; set; }

		[DataMember]
		public bool Issued { get; set; }

		[DataMember]
		public Guid Token { get; set; }
	}
}
