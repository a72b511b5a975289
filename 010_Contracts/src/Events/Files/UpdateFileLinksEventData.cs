/*
 * Payload batching link updates, where each UpdateFileLinkData names a link, its source and its
 * destination folder.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class UpdateFileLinksEventData : EventData
    {
        [DataMember] public List<UpdateFileLinkData> file_link_data;
    }

    /// <summary>
    /// Not derived from EventData; used as the item type of file_link_data.
    /// </summary>
    [DataContract]
    public class UpdateFileLinkData
    {
        [DataMember] public EntityID link_id;

        [DataMember] public EntityID source_id;

        [DataMember] public EntityID dest_folder_id;
    }
}
