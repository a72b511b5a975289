/*
 * Selects whether active checkout rules are off, on or mandatory.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public enum ActiveCheckoutRulesMode
	{
		[EnumMember]
		Off,
		[EnumMember]
		On,
		[EnumMember]
		Mandatory
	}
}
