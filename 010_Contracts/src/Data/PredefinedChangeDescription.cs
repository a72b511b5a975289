/*
 * A predefined change description entity that holds its full text, a short name, a change type and
 * a display order, and exposes its id and entity type through ISynergyEntity.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class PredefinedChangeDescription : ISynergyEntity
    {
        [DataMember]
        public string full_description;

        [DataMember]
        public string description_name;

        [DataMember]
        public ChangeDescriptionType change_type;

        /// <summary>
        /// A plain integer; nothing here sorts by it.
        /// </summary>
        [DataMember]
        public int display_order;

        #region ISynergyEntity Members

        ////////////////////////////////////////
        //             ISynergyEntity         //
        ////////////////////////////////////////

        [DataMember]
        public EntityID id { get; set; }

        public EntityType Type
        {
            get
            {
                return EntityType.PredefinedChangeDescription;
            }
        }
        #endregion

        /// <summary>
        /// Returns description_name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.description_name;
        }
    }
}
