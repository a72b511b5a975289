/*
 * Describes attributes: their type, current value, enum choices, and display rules such as
 * visibility, read-only and auto-increment settings. AttributeInfo holds one attribute and its
 * AttributeValue, resolves enum display names from its enum_items, and offers copies that keep or
 * drop the value and its value_id. AttributeConstraint decides visibility by parsing its
 * constraint text into a comparison clause and evaluating it against other attributes' names and
 * raw values. AttributeEnumItem is one selectable enum choice. AttributeStringValueCollection
 * builds typed values keyed by name through AttributeValue.CreateNewValue.
 */
using Contracts.Expressions;
using Contracts.Expressions.Clauses;
using Contracts.Expressions.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    public class AttributeStringValueCollection : Dictionary<string, (AttributeType type, AttributeValue value)>
    {
        /// <summary>
        /// Assigns through the indexer, so a repeated key replaces the earlier type and value.
        /// CreateNewValue chooses the AttributeValue subclass from type and throws for types it has
        /// no case for.
        /// </summary>
        public void Add(string key, AttributeType type, object value)
        {
            this[key] = (type, AttributeValue.CreateNewValue(type, value));
        }
    }
    [Serializable][DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeInfo : BaseEFEntity, IImportTarget, IChangeTrackable, ISynergyEntity
    {
        /// <summary>
        /// Left out of serialization, so the flag stays with this in-memory instance.
        /// </summary>
        [IgnoreDataMember]
        public bool changed;
        [DataMember]
        public int auto_increment_start = 1;
        
        [DataMember]
        public string input_mask = "";
        [DataMember]
        public List<AttributeEnumItem> enum_items;
        [DataMember]
        public bool is_auto_increment;
        [DataMember]
        public bool is_visible = true;
        [DataMember]
        public bool optional;
        [DataMember]
        public int order;

        [DataMember]
        public bool read_only;
        [DataMember]
        public bool reprompt_on_change;
        [DataMember]
        public AttributeValue value;
        [DataMember]
        public AttributeConstraint visibility_constraint;
        [DataMember]
        public EntityID workflow_id;

        [DataMember]
        public AttributeType type { get; set; }

        /// <summary>
        /// Another name for id: reading or writing either one touches the same EntityID.
        /// </summary>
        [DataMember]
        public EntityID attribute_id 
        { 
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public string EnumValueDisplayName
        {
            get
            {
                // Only Enum attributes that have a value get a display name; every other case
                // returns null.
                if (type == AttributeType.Enum && this.value != null)
                {
                    string display_name;
                    if (this.enum_items != null)
                    {
                        // Matches on enum_id first, then on the item's value text. Example: value
                        // "B" with no enum_id match finds the item whose value is "B" and returns
                        // its display_name, or "B" when that name is null. No match at all gives
                        // null, while a null enum_items list gives the raw value text.
                        AttributeEnumItem enum_item = this.enum_items.Where(i => i.enum_id == this.value.enum_id).FirstOrDefault();
                        if (enum_item == null && this.value.Value != null)
                            enum_item = this.enum_items.Where(i => i.value == this.value.Value.ToString()).FirstOrDefault();
                        if (enum_item != null)
                            display_name = enum_item.display_name ?? this.value?.Value?.ToString();
                        else
                            display_name = null;
                    }
                    else
                        display_name = this.value?.Value?.ToString();

                    return display_name;
                }

                return null;
            }
        }

        [DataMember]
        public string name
        {
            get; set;
        }

        [DataMember]

        public string display_name
        {
            get; set;
        }

        [DataMember]
        public EntityID id
        {
            get; set;
        }

        [DataMember] public string description { get; set; } = "";

        /// <summary>
        /// Exposes the numeric part of id as a scalar, reading 0 when id is null. A write builds a
        /// fresh EntityID that keeps the current ServerID and ServerGUID, or those of new
        /// EntityID() when id is null. For example, setting 5 on a null id yields an EntityID with
        /// ID 5 and the default server parts.
        /// </summary>
        public long id_id
        {
            get
            {
                if (this.id == null)
                    return 0;
                else
                    return this.id.ID;
            }

            set
            {
                var id = this.id ?? new EntityID();
                this.id = new EntityID(value, id.ServerID, id.ServerGUID);
            }
        }

        /// <summary>
        /// Same pattern for the server part: ID and ServerGUID are kept and only ServerID is
        /// replaced.
        /// </summary>
        public int id_serverid
        {
            get
            {
                if (this.id == null)
                    return 0;
                else
                    return this.id.ServerID;
            }

            set
            {
                var id = this.id ?? new EntityID();
                this.id = new EntityID(id.ID, value, id.ServerGUID);
            }
        }

        public string ToChangeTrackerString()
        {
            // Produces "name=value", writing "null" when there is no value object.
            return string.Format("{0}={1}",
                       ChangeTrackerHelper.GetFieldsString(this.name),
                       (this.value == null ? "null" : this.value.ToChangeTrackerString()));
        }

        public EntityType Type
        {
            get
            {
                return EntityType.Attribute;
            }
        }

        /// <summary>
        /// Starts from a full Copy, then clears value_id so the copy's value no longer carries the
        /// source value's identifier.
        /// </summary>
        public AttributeInfo CopyWithNewValue()
        {
            var new_attrib = this.Copy();
            if (new_attrib.value != null)
                new_attrib.value.value_id = null;
            return new_attrib;
        }

        public AttributeInfo CopyWithNewEmptyValue()
        {
            var new_attrib = this.Copy();
            if (new_attrib.value != null)
                new_attrib.value.value_id = null;
            return new_attrib;
        }

        public AttributeInfo Copy()
        {
            // The id is rebuilt as a new EntityID, so changing the copy's id leaves the source
            // alone. enum_items, visibility_constraint and workflow_id are assigned by reference
            // and stay shared.
            var newObj = new AttributeInfo();
            newObj.attribute_id = null;
            if (this.attribute_id != null)
                newObj.attribute_id = new EntityID(this.attribute_id.ID,
                    this.attribute_id.ServerID,
                    this.attribute_id.ServerGUID);
            newObj.description = this.description;
            newObj.name = this.name;
            newObj.display_name = this.display_name;
            newObj.enum_items = this.enum_items;
            newObj.optional = this.optional;
            newObj.type = this.type;
            newObj.reprompt_on_change = this.reprompt_on_change;
            newObj.is_auto_increment = this.is_auto_increment;
            newObj.auto_increment_start = this.auto_increment_start;
            newObj.visibility_constraint = this.visibility_constraint;
            newObj.workflow_id = this.workflow_id;
            newObj.order = this.order;
            newObj.read_only = this.read_only;
            if (this.value != null)
            {
                // AttributeValue.Copy builds a value without value_id, so it is set back here to
                // keep the copy on the same value identifier.
                newObj.value = this.value.Copy();
                newObj.value.value_id = this.value.value_id;
            }
            else
                newObj.value = null;
            newObj.order = order;
            return newObj;
        }

        public AttributeInfo CopyWithoutValue()
        {
            var newObj = this.Copy();
            // Drops the value after the full copy, so every other copied setting still matches the
            // source.
            newObj.value = null;
            return newObj;
        }

        public override string ToString()
        {
            // Example: name "color" with display name "Colour" gives "Colour (color)". An empty or
            // null display name gives just "color".
            if (display_name == "" || display_name == null)
                return name;
            else
                return display_name + " (" + name + ")";
        }

        public bool IsPrimitiveOrEnum()
        {
            // Enum and the four types in primitive_types return true. Every other type, such as
            // YesNo or Contact, returns false.
            if (type == AttributeType.Enum) return true;
            
            foreach (AttributeType primitive in primitive_types)
            {
                if (primitive == type) return true;
            }
            return false;
        }

        static private readonly AttributeType[] primitive_types = { AttributeType.String, AttributeType.Integer, AttributeType.Date, AttributeType.Real};

        public bool CompareAttribute(AttributeInfo attrib)
        {
            // Compares settings field by field. enum_items, value and visibility_constraint use
            // ==, which for these class types compares references, so separately built but equal
            // values count as different. id is not part of the comparison.
            return  this.auto_increment_start == attrib.auto_increment_start &&
                    this.description == attrib.description &&
                    this.enum_items == attrib.enum_items &&
                    this.input_mask == attrib.input_mask &&
                    this.is_auto_increment == attrib.is_auto_increment &&
                    this.is_visible == attrib.is_visible &&
                    this.optional == attrib.optional &&
                    this.order == attrib.order &&
                    this.read_only == attrib.read_only &&
                    this.reprompt_on_change == attrib.reprompt_on_change &&
                    this.type == attrib.type &&
                    this.value == attrib.value &&
                    this.visibility_constraint == attrib.visibility_constraint &&
                    this.workflow_id == attrib.workflow_id &&
                    this.name == attrib.name &&
                    this.display_name == attrib.display_name &&
                    this.ValueIsPassword == attrib.ValueIsPassword;
        }

        public bool ValueIsPassword { get; set; }
    }

    [DataContract]
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EntityAttributeInfo : AttributeInfo
    {
        /// <summary>
        /// Adds the EntityID of the entity that owns this attribute instance.
        /// </summary>
        [DataMember]
        public EntityID owner_entity_id;
    }

    [DataContract]
    [Serializable]
    public class AttributeConstraint
    {
        [DataMember]
        public string constraint;

        [DataMember]
        public long id;

        [DataMember]
        public string name;

        public bool IsVisible(IEnumerable<AttributeInfo> attributes)
        {
            // With no constraint the attribute is visible and nothing is parsed.
            if (string.IsNullOrEmpty(this.constraint))
                return true;

            var p = new ParserParameters();
            p.decoder = null;
            p.parsers = null;
            // The constraint text is parsed again on every call, with no decoder or extra parsers
            // configured.
            var clause = Parser.TokenizeAndParseComparison(this.constraint, this.constraint, p);
            
            // Maps attribute names to raw values for evaluation. Attributes with a null value are
            // left out, and for repeated names the last one wins.
            var env = new Dictionary<string, object>();
            if (attributes != null)
            {
                foreach (var attrib in attributes)
                {
                    if (attrib != null && attrib.value?.Value != null)
                        env[attrib.name] = attrib.value.Value;
                }
            }
            return clause.IsTrue(env);

        }

        public bool IsVisible(IEnumerable<SourcedAttributeInfo> attributes)
        {
            // A null list passes through as null, which evaluates against an empty environment.
            return this.IsVisible(attributes?.Select(x => x.attribute));
        }
    }

    [DataContract]
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeEnumItem : IImportTarget, BaseEFEntity, ISynergyEntity
    {
        [DataMember]
        public AttributeConstraint visibility_constraint;

        /// <summary>
        /// Another name for id, as attribute_id is on AttributeInfo.
        /// </summary>
        [DataMember]
        public EntityID enum_id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        [DataMember]
        [PropertyExpression("Value", false)]
        public string value { get; set; }

        [DataMember]
        [PropertyExpression("Display Name", false)]
        public string display_name { get; set; }

        [DataMember]
        public bool hidden { get; set; }

        /// <summary>
        /// Same scalar split of id as on AttributeInfo: 0 when id is null, and a rebuilt EntityID
        /// on write.
        /// </summary>
        public long id_id
        {
            get
            {
                if (this.id == null)
                    return 0;
                else
                    return this.id.ID;
            }

            set
            {
                var id = this.id ?? new EntityID();
                this.id = new EntityID(value, id.ServerID, id.ServerGUID);
            }
        }

        public int id_serverid
        {
            get
            {
                if (this.id == null)
                    return 0;
                else
                    return this.id.ServerID;
            }

            set
            {
                var id = this.id ?? new EntityID();
                this.id = new EntityID(id.ID, value, id.ServerGUID);
            }
        }

        [DataMember]
        public EntityID id { get; set; }

        public EntityType Type
        {
            get
            {
                return EntityType.AttributeEnumItem;
            }
        }

        public override string ToString()
        {
            // Example: display name "Large" with value "L" gives "Large [L]". When the display
            // name is empty or equals the value, only the value is returned.
            if (!string.IsNullOrEmpty(this.display_name) && this.display_name != this.value)
                return this.display_name + " [" + this.value + "]";
            else
                return this.value;
        }
    }
}
