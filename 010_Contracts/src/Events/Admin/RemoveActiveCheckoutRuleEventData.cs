/*
 * Event data listing the active checkout rules to remove.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class RemoveActiveCheckoutRuleEventData : EventData
	{
		[DataMember]
		public List<ActiveCheckoutRule>	checkout_rule;

        public RemoveActiveCheckoutRuleEventData() { }
    }
}
