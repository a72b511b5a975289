/*
 * Chooses whether clearing the connector log deletes or truncates it.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public enum ClearConnectorLogMode
	{
		[EnumMember]
		Delete,
		[EnumMember]
		Truncate
	}
}
