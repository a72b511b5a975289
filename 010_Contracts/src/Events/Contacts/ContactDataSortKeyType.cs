/*
 * Sort keys for contact data: first name, last name, email or an attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	[DataContract]
	public enum ContactDataSortKeyType
	{
		[EnumMember]
		FirstName,
		[EnumMember]
		LastName,
		[EnumMember]
		Email,
		[EnumMember]
		Attribute

	}
}
