/*
 * Event data setting an auto-clear duration, counted in days, for one connector ID, either through
 * the two-argument constructor or by direct assignment.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetConnectorAutoClearDurationEventData : EventData
	{
		[DataMember]
		public EntityID connector_id;
		[DataMember]
		public int duration_days;

		public SetConnectorAutoClearDurationEventData(EntityID connector_id, int duration_days)
		{
			this.connector_id = connector_id;
			this.duration_days = duration_days;
		}

        public SetConnectorAutoClearDurationEventData() { }
    }
}
