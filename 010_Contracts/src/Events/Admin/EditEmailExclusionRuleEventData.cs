/*
 * Carries the whole list of email exception rules for an edit of the exclusion rules.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class EditEmailExclusionRuleEventData : EventData
	{
		[DataMember]
		public List<EmailExceptionRule> exception_rules;
	}
}
