/*
 * One step of an entity path, made of its type, id and display name.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class EntityPathPart
    {
        [DataMember] public EntityType type;
        [DataMember] public EntityID id;
        [DataMember] public string name;

        public EntityPathPart()
        {

        }

        /// <summary>
        /// Takes its arguments as type, name, id, which is not the order in which the fields are
        /// declared.
        /// </summary>
        public EntityPathPart(EntityType type, string name, EntityID id)
        {
            this.type = type;
            this.id = id;
            this.name = name;
        }
    }
}
