/*
 * Defines a role, which has a name, allowed and denied access sets and a number of positions, and
 * exposes role_id as its entity id. A project role pairs a role with a project and the contacts
 * filling its positions. A role contact ties one contact to one numbered position of a role.
 */
using System;
using System.Runtime.Serialization;
using Contracts.Expressions.Properties;

namespace Contracts.Data
{
    [DataContract]
    public class RoleDefinition : ISynergyEntity
    {
        [DataMember] public EntityID role_id;
        [DataMember] public string role_name;
        [DataMember] public RoleAccessType allowed;
        [DataMember] public RoleAccessType denied;
        [DataMember] public int num_positions;

        #region ISynergyEntity Members

        ////////////////////////////////////////
        //             ISynergyEntity         //
        ////////////////////////////////////////

        public EntityID id
        {
            get {
                EntityID entityID;
                entityID = this.role_id;
                return entityID;
            }
            set {
                this.role_id = value;
            }
        }

        #endregion

        /// <summary>
        /// Returns role_name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.role_name;
        }

        public EntityType Type
        {
            get
            {
                return EntityType.RoleDefinition;
            }
        }
    }

    [DataContract]
    public class ProjectRole
    {
        [DataMember] public RoleDefinition role;
        [DataMember] public EntityID project_id;
        /// <summary>
        /// The empty list exists only for instances made with new; DataContractSerializer runs no
        /// initializers, so the list is null after reading if the data omits it.
        /// </summary>
        [DataMember] public System.Collections.Generic.List<ContactInfo> filled_positions = new System.Collections.Generic.List<ContactInfo>();
    }

    [DataContract]
    public class RoleContact
    {
        [DataMember] public EntityID role_id;
        [DataMember] public EntityID contact_id;
        [DataMember] public int position;
        /// <summary>
        /// Stores the three values directly, with no check on the position range.
        /// </summary>
        public RoleContact(EntityID role_id, EntityID contact_id, int position)
        {
            this.role_id = role_id;
            this.contact_id = contact_id;
            this.position = position;
        }

        /// <summary>
        /// Leaves both ids unset and position at zero.
        /// </summary>
        public RoleContact()
        {
        }
    }
}
