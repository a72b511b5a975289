/*
 * Event data carrying the DataCleanerSettings for clients.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetClientDataCleanerSettingsEventData : EventData
	{
		[DataMember]
		public DataCleanerSettings settings;

        public SetClientDataCleanerSettingsEventData() { }
    }
}
