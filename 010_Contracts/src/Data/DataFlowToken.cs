using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Wrapper class to for the token data used by the data flows. 
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DataFlowToken
    {
        /// <summary>
        /// Id to identify this token in the database.
        /// </summary>
        [DataMember]
        [Obsolete("This property should not be used. Use DataFlowTokenData.id property instead.")]
        public EntityID id { get; set; }

        /// <summary>
        /// The scope under which this token is applicable. 
        /// </summary>
        [DataMember]
        public String Scope { get; set; }

        /// <summary>
        /// Opaque data representing this token and its details. 
        /// </summary>
        [DataMember]
        public String TokenData { get; set; }

        /// <summary>
        /// This list carries no DataMember attribute, so it is not part of the data contract and
        /// never crosses a WCF call.
        /// </summary>
        public List<DataFlowToken> AllTokenDataForTask { get; set; }

        /// <summary>
        /// The id for the task id this token corresponds to. 
        /// </summary>
        [DataMember]
        [Obsolete("This property should not be used. Use DataFlowTokenData.TaskID property instead.")]
        public EntityID TaskID { get; set; }

        public override string ToString()
        {
            // The list is formatted by its type name, not by its contents, so tokens that differ
            // only in list contents still hash and compare equal.
            return String.Format("{0} {1} {2} {3} {4} ", id, Scope, TokenData, AllTokenDataForTask, TaskID);
        }

        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var my_type = obj as DataFlowToken;
            return my_type != null && my_type.GetHashCode() == this.GetHashCode();
        }

        public DataFlowToken() { }

        /// <summary>
        /// Only scope and token data are copied, while id and task id stay null, which keeps the
        /// obsolete members out of new code.
        /// </summary>
        public DataFlowToken(DataFlowTokenData server_token_data)
        {
            this.Scope = server_token_data.Scope;
            this.TokenData = server_token_data.TokenData;
        }

        /// <summary>
        /// The returned data has no id or task id, so a caller has to set them before saving it per
        /// task.
        /// </summary>
        public DataFlowTokenData GetServerTokenData()
        {
            return new DataFlowTokenData()
            {
                Scope = this.Scope,
                TokenData = this.TokenData
            };
        }
    }
}
