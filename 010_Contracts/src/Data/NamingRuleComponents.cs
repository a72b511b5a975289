/*
 * Defines the parts a naming rule is built from: a base component holding the raw value, its
 * component type, an optional attribute and the parsed text, plus subclasses that add counter
 * attributes, a character count or a mask. Newtonsoft.Json serializes the base type through
 * NamingRuleComponentJsonConverter, which is named on the class.
 */
using Contracts.Data.Converters;
using Contracts.DocManagement;
using Contracts.Requests;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true), JsonConverter(typeof(NamingRuleComponentJsonConverter))]
    public class NamingRuleComponent
    {        
        [DataMember]
        public string val;

        [DataMember]
        public NamingRuleComponentType type;

        [DataMember]
        public AttributeInfo attrib;
        
        [DataMember]
        public string parsed_text;

        public NamingRuleComponent() { }
        public NamingRuleComponent(string val, NamingRuleComponentType type)
        {
            this.val = val;
            this.type = type;
        }

        /// <summary>
        /// Chains to the two-argument constructor and then adds parsed_text; no constructor sets
        /// attrib.
        /// </summary>
        public NamingRuleComponent(string val, NamingRuleComponentType type, string parsed_text) : this(val, type)
        {
            this.parsed_text = parsed_text;
        }
    }

    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ContextFreeAttributeCounterComponent : NamingRuleComponent
    {
        [DataMember]
        public List<Tuple<AttributeInfo, int>> indexed_attribs;

        [DataMember]
        public string non_context_free_attribute_text;

        /// <summary>
        /// The component type is fixed to CounterWithContextFreeAttribute. The indexed_attribs list
        /// is stored as passed, so later changes the caller makes to that list show up here.
        /// </summary>
        public ContextFreeAttributeCounterComponent(string val, string parsed_text, string non_context_free_att_text, List<Tuple<AttributeInfo, int>> indexed_attribs) : base(val, NamingRuleComponentType.CounterWithContextFreeAttribute, parsed_text)
        {
            this.indexed_attribs = indexed_attribs;
            non_context_free_attribute_text = non_context_free_att_text;
        }

        public ContextFreeAttributeCounterComponent() {}
    }

    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ContextFreeAttributeWithLengthComponent : NamingRuleComponent
    {
        public ContextFreeAttributeWithLengthComponent() { }

        [DataMember]
        public int NumChars { get; set; }

        /// <summary>
        /// Fixes the type to ContextFreeAttributeWithLength and stores the character count.
        /// </summary>
        public ContextFreeAttributeWithLengthComponent(string val, string parsed_text, int num_chars) : base(val, NamingRuleComponentType.ContextFreeAttributeWithLength, parsed_text)
        {
            this.NumChars = num_chars;
        }
    }
   
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class NamingRuleMaskComponent : NamingRuleComponent
    {
        [DataMember]
        public string mask;

        public NamingRuleMaskComponent() { }
        /// <summary>
        /// Unlike the other two subclasses, this one lets the caller choose the component type.
        /// </summary>
        public NamingRuleMaskComponent(string val, NamingRuleComponentType type, string parsed_text, string mask) : base(val, type, parsed_text) {
            this.mask = mask;
        }
    }
}
