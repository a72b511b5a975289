/*
 * Event data carrying one file store rule set to save.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SaveFileStoreRuleSetEventData : EventData
	{
		[DataMember]
		public FileStoreRuleSet rule_set;
	}
}
