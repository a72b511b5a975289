using System.Collections.Generic;
using System.Runtime.Serialization;

using Contracts.Data;

namespace Contracts.Events.CADLayout
{
    /// <summary>
    /// Event to set cad_layouts against
    /// file id.
    /// </summary>
    [DataContract]
    public class SetCADLayoutsEventData : EventData
    {
        /// <summary>
        /// The file whose CAD layouts are replaced by the list below.
        /// </summary>
        [DataMember]
        public EntityID file_id;

        [DataMember]
        public List<CADLayoutInfo> layouts;
    }
}
