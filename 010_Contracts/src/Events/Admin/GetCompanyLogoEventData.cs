/*
 * Declares no data members, so it serializes only what its EventData base defines.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetCompanyLogoEventData : EventData
	{
        public GetCompanyLogoEventData() { }
    }
}
