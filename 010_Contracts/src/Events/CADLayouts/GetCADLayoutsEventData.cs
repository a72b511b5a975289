/*
 * Asks for the CAD layouts of the files given as a list of FileInfo objects.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.CADLayouts
{
	[DataContract]
	public class GetCADLayoutsEventData : EventData
	{
		[DataMember]
		public List<FileInfo> file_infos;
	}
}
