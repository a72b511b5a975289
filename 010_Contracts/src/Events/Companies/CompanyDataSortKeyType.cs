/*
 * Sorts company data by name or by an attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Companies
{
	[DataContract]
	public enum CompanyDataSortKeyType
	{
		[EnumMember]
		Name,
		[EnumMember]
		Attribute
	}
}
