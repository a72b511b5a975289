// Core ids of the contracts: EntityID (value equality, rebuilt on every read and used as a dictionary key) and EntityType.
namespace Contracts.Data
{
    /// <summary>
    /// Id of an entity: the number on its server, the server's number and the server's GUID.
    /// Two EntityIDs with the same parts are equal.
    /// </summary>
    [DataContract]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EntityID : IEquatable<EntityID>
    {
        [DataMember] public long ID { get; set; }
        [DataMember] public int ServerID { get; set; }
        [DataMember] public Guid ServerGUID { get; set; }

        public EntityID() { }
        public EntityID(long id, int server_id) { ID = id; ServerID = server_id; }
        public EntityID(long id, Guid server_guid) { ID = id; ServerGUID = server_guid; }
        public EntityID(long id, ServerID server) { ID = id; if (server != null) { ServerID = server.id; ServerGUID = server.guid; } }
        public EntityID(long id, int server_id, Guid server_guid) : this(id, server_id) { ServerGUID = server_guid; }
        public EntityID(EntityID other)
        {
            if (other == null) return;
            ID = other.ID; ServerID = other.ServerID; ServerGUID = other.ServerGUID;
        }


        /// <summary>The form used in Synergy12d:// links: id, server id and server GUID joined by '_'.</summary>
        public string ToURIString() => ID + "_" + ServerID + "_" + ServerGUID.ToString("N");

        public bool Equals(EntityID other) =>
            !ReferenceEquals(other, null) && ID == other.ID && ServerID == other.ServerID && ServerGUID == other.ServerGUID;
        public override bool Equals(object obj) => Equals(obj as EntityID);
        public override int GetHashCode() => ID.GetHashCode() ^ (ServerID * 397) ^ ServerGUID.GetHashCode();
        public static bool operator ==(EntityID a, EntityID b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(EntityID a, EntityID b) => !(a == b);
        public override string ToString() => ID + ":" + ServerID;
    }

    /// <summary>Kinds of entity the server keeps.</summary>
    [DataContract]
    public enum EntityType
    {
        [EnumMember] Unknown,
        [EnumMember] Folder,
        [EnumMember] File,
        [EnumMember] Project,
        [EnumMember] Forum,
        [EnumMember] TDProject,
        [EnumMember] User,
        [EnumMember] Task,
        [EnumMember] DataFlowConfiguration,
        [EnumMember] Attribute,
        [EnumMember] TaskState,
        [EnumMember] PredefinedChangeDescription,
        [EnumMember] Note,
        [EnumMember] IssueTicket,
        [EnumMember] Contact,
        [EnumMember] Company,
        [EnumMember] AttributeConstraint,
        [EnumMember] Workflow,
        [EnumMember] RoleDefinition,
        [EnumMember] ProjectTemplate,
        [EnumMember] PermissionSet,
        [EnumMember] License,
        [EnumMember] IssuedFileSetDetails,
        [EnumMember] FileSetType,
        [EnumMember] FileSet,
        [EnumMember] FileLauncher,
        [EnumMember] DataSet,
        [EnumMember] DataFlowConfigurationInstance,
        [EnumMember] ContactList,
        [EnumMember] ClashDetection,
        [EnumMember] CADLayout,
        [EnumMember] AttributeEnumItem,
        [EnumMember] ActiveCheckoutRule,
        [EnumMember] TaskType,
    }
}

namespace Contracts.Events
{
    /// <summary>
    /// Base of every event the client sends to the server: who sent it and from where.
    /// </summary>
    [DataContract]
    [Serializable]
    public class EventData
    {
        [DataMember] public long client_event_id { get; set; }
        [DataMember] public Guid client_guid { get; set; }
        [DataMember] public string client_machine_id { get; set; }
        [DataMember] public int file_server_id { get; set; }
    }
}
