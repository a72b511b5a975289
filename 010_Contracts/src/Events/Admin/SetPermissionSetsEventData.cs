/*
 * Carries a whole list of permission sets to be applied together in one event.
 */
using System.Collections.Generic;
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetPermissionSetsEventData : EventData
	{
		[DataMember]
		public List<PermissionSet> sets;
	}
}
