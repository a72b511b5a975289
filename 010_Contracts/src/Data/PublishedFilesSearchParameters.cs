/*
 * Carries the filter, sort and paging options for a published-files search as a data contract, and
 * its nested enums are serialized by member name through EnumMember. There is no validation here,
 * so the consumer must handle out-of-range page numbers, page sizes and date ranges.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class PublishedFilesSearchParameters
	{
		[DataContract]
		public enum ActiveStatus
		{
			[EnumMember]
			All,
			[EnumMember]
			Active,
			[EnumMember]
			Inactive
		}

		[DataContract]
		public enum OrderByColumn
		{
			[EnumMember]
			DisplayName,
			[EnumMember]
			Description,
			[EnumMember]
			IsPackage,
			[EnumMember]
			ActiveState,
			[EnumMember]
			HasPassword,
			[EnumMember]
			Expiry,
			[EnumMember]
			ActualSize,
			[EnumMember]
			CreationDate,
			[EnumMember]
			CreatedByFullName
		}

		[DataContract]
		public enum PasswordStatusType
		{
			[EnumMember]
			Any,
			[EnumMember]
			Set,
			[EnumMember]
			Unset
		}

		[DataMember]
		public ActiveStatus ActiveStatusFilter { get; set; }

		[DataMember]
		public PasswordStatusType PasswordStatusFilter { get; set; }

		[DataMember]
		public bool DescendingOrder { get; set; }

		[DataMember]
		public int PageNum { get; set; }

		[DataMember]
		public int PageSize { get; set; }

		[DataMember]
		public OrderByColumn OrderBy { get; set; }

		[DataMember]
		public bool AnyExpiry { get; set; }

		/// <summary>
		/// StartDateUTC and EndDateUTC default to DateTime.MinValue when unset, and the UTC in
		/// their names is not enforced here.
		/// </summary>
		[DataMember]
		public DateTime StartDateUTC { get; set; }

		[DataMember]
		public DateTime EndDateUTC { get; set; }
	}
}
