/*
 * Payload setting the description of one change, identified by its ID.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class UpdateChangeDescriptionEventData : EventData
    {
        [DataMember] public EntityID change_id;
        [DataMember] public string description;
    }

    /// <summary>
    /// This class and the two below add no members; only their type name in the contract sets them
    /// apart from the base.
    /// </summary>
    [DataContract]
    public class UpdateFileChangeDescriptionEventData : UpdateChangeDescriptionEventData
    { }

    [DataContract]
    public class UpdateManagedFolderChangeDescriptionEventData : UpdateChangeDescriptionEventData
    { }

    [DataContract]
    public class UpdateTDProjectChangeDescriptionEventData : UpdateChangeDescriptionEventData
    { }
}
