/*
 * Event data carrying license data as a string and a force flag.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetLicenseEventData : EventData
	{
		[DataMember]
		public string license_data;
		[DataMember]
		public bool force;
	}
}
