/*
 * Named data set with a type and an attribute list, identified by an EntityID and reporting
 * EntityType.DataSet.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class DataSet : ISynergyEntity, IHasAttributes, IImportTarget
    {
        #region ISynergyEntity Members        

        /// <summary>
        /// No constructor and no flat id helpers, so id and attributes start null.
        /// </summary>
        [DataMember]
        public EntityID id { get; set; }
        public EntityType Type
        {
            get { return EntityType.DataSet; }
        }

        #endregion

        [DataMember]
        public string name { get; set; }


        [DataMember]
        public DataSetType data_set_type { get; set; }

        #region IHasAttributes Members

        [DataMember]
        public List<AttributeInfo> attributes { get; set; }

        #endregion
    }
}
