/*
 * Defines a fixed set of serializable table-type values. Outside code can only obtain the four
 * static instances, because the constructor is private. Only the private string is a data member,
 * so the serialized form is just that text.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeTableType
    {
        public static readonly AttributeTableType Contact = new AttributeTableType("Contact");
        public static readonly AttributeTableType Company = new AttributeTableType("Company");
        public static readonly AttributeTableType WatchFolder = new AttributeTableType("WatchFolder");
        public static readonly AttributeTableType Project = new AttributeTableType("Project");

        [DataMember]
        private readonly string _table_type;

        public string Value
        {
            get { return _table_type; }
        }

        private AttributeTableType(string table_type)
        {
            _table_type = table_type;
        }
        
        /// <summary>
        /// Compares by the stored string, not by reference, so a deserialized instance equals the
        /// static instance with the same text. A null argument, or one of any other type, gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            AttributeTableType att = obj as AttributeTableType;
            if(att == null)
            {
                return false;
            }
            return Value.Equals(att.Value);
        }
    }

}
