/*
 * Event data carrying one predefined change description.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class EditPredefinedChangeDescriptionEventData : EventData
	{
		[DataMember]
		public PredefinedChangeDescription change_desc;
	}
}
