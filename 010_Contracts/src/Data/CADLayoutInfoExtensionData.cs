/*
 * Is extension data that carries a list of CAD layouts, initialised empty so callers can add to it
 * directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class CADLayoutInfoExtensionData : IExtensionData
	{
		[DataMember]
		public List<CADLayoutInfo> layout_info = new List<CADLayoutInfo>();
	}
}
