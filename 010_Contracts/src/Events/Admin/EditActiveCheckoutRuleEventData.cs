/*
 * Event data sending a list of checkout rules together with the ActiveCheckoutRulesMode to apply.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class EditActiveCheckoutRuleEventData : EventData
	{
		[DataMember]
		public List<ActiveCheckoutRule>	checkout_rule;
		[DataMember]
		public ActiveCheckoutRulesMode	mode;
	}
}
