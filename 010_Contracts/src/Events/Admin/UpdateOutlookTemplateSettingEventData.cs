/*
 * Carries one template setting to save, plus an EntityID in to_delete for a setting to remove.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class UpdateOutlookTemplateSettingEventData : EventData
	{
		[DataMember]
		public OutlookTemplateSetting template_setting;

		[DataMember]
		public EntityID to_delete;
	}
}
