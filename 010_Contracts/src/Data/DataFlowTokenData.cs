using System;

namespace Contracts.Data
{
    /// <summary>
    /// Class to hold data directly returned by the servers interactions, a placeholder class basically. 
    /// </summary>
    public class DataFlowTokenData
    {
        public EntityID id { get; set; }
        public string Scope { get; set; }
        public string TokenData { get; set; }
        public EntityID TaskID { get; set; }

        public override string ToString()
        {
            // All four values go into this string, so two instances compare equal only when id,
            // scope, token data and task id all format the same.
            return String.Format("{0} {1} {2} {3} ", id, Scope, TokenData, TaskID);
        }

        public override int GetHashCode()
        {
            // The hash is built from the formatted string, so changing any property after the
            // object is placed in a set or dictionary changes its hash.
            return this.ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var my_type = obj as DataFlowTokenData;
            // Equality compares only hashes, so two different objects whose strings happen to hash
            // alike still count as equal.
            return my_type != null && my_type.GetHashCode() == this.GetHashCode();
        }

    }
}
