/*
 * Asks for an email template by name; get_digest is a flag that selects the digest form of that
 * template.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetFormatResolvedEmailTemplateEventData : EventData
	{
		[DataMember]
		public string name { get; set; }

		[DataMember]
		public bool get_digest { get; set; }
	}
}
