using System.Collections.Generic;
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.CAD
{
	/// <summary>
	/// Data structure of a CADPublishEventData
	/// </summary>
	[DataContract]
	public class CADPublishEventData : EventData
	{
		/// <summary>
		/// List of files that should be published.
		/// </summary>
		[DataMember]
		public List<CADPublishData> publish_files = new List<CADPublishData>();
	}
}
