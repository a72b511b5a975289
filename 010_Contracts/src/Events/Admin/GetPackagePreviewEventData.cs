/*
 * Identifies, by a package guid, the package whose preview is requested.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetPackagePreviewEventData : EventData
	{
		[DataMember]
		public System.Guid package_id;
	}
}
