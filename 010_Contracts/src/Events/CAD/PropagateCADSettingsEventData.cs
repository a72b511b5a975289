/*
 * Names a source entity whose CAD settings are propagated; a flag says whether the publish output
 * path is included.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.CAD
{
	[DataContract]
	public class PropagateCADSettingsEventData : EventData
	{
		[DataMember]
		public EntityID source_id;

		[DataMember]
		public bool propagate_cad_publish_output_path;
	}
}
