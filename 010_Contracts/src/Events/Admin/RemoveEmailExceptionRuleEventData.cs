/*
 * Event data listing the email exception rules to remove.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class RemoveEmailExceptionRuleEventData : EventData
	{
		[DataMember]
		public List<EmailExceptionRule>		exception_rules;

        public RemoveEmailExceptionRuleEventData() { }
    }
}
