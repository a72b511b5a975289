/*
 * A project template entity that holds a name, a source project id, a description, attributes to
 * match and a naming rule. The interface members id and attributes are aliases over template_id
 * and match_attributes. Because only the underlying fields are DataMembers, each value is
 * serialized once under its field name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ProjectTemplate : ISynergyEntity, IHasAttributes, IImportTarget
    {
        [DataMember]
        public EntityID template_id;

        #region ISynergyEntity Members

        ////////////////////////////////////////
        //             ISynergyEntity         //
        ////////////////////////////////////////

        public EntityID id
        {
            // Returns template_id, so both names always show the same value.
            get {
                EntityID entityID;
                entityID = this.template_id;
                return entityID;
            }
            set {
                this.template_id = value;
            }
        }

        #endregion

        #region IHasAttributes Members

        ////////////////////////////////////////
        //             IHasAttributes         //
        ////////////////////////////////////////

        public List<AttributeInfo> attributes
        {
            // Returns the match_attributes list itself, not a copy, so changes made through either
            // name are seen by the other.
            get {
                List<AttributeInfo> list;
                list = this.match_attributes;
                return list;
            }
            // Replaces match_attributes, and null is stored as given.
            set {
                this.match_attributes = value;
            }
        }

        #endregion

        #region ISynergyEntity Members

        ////////////////////////////////////////
        //             ISynergyEntity         //
        ////////////////////////////////////////

        public EntityType Type
        {
            get
            {
                return EntityType.ProjectTemplate;
            }
        }
        #endregion

        /// <summary>
        /// Empty-string defaults apply only to instances built with new.
        /// </summary>
        [DataMember] public string template_name = "";
        [DataMember] public EntityID project_id;
        [DataMember] public string description = "";
        [DataMember] public List<AttributeInfo> match_attributes;
        [DataMember] public ProjectNamingRule naming_rule;
    }
}
