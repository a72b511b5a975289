/*
 * Catalog description of a gadget: name, description, category, Guid id, script inputs, sizing
 * defaults and display flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class GadgetInfo
    {
        [DataMember]
        public string name;

        [DataMember]
        public string description;

        [DataMember]
        public string category;

        [DataMember]
        public Guid id;

        /// <summary>
        /// Defaults to true, while visible defaults to false. In GadgetData both default to true.
        /// </summary>
        [DataMember]
        public bool show_header = true;

        [DataMember]
        public List<ScriptInput> inputs;

        [DataMember]
        public bool allow_user_sizing;

        [DataMember]
        public int default_height;

        [DataMember]
        public int default_width;

        [DataMember]
        public bool is_global;

        [DataMember]
        public bool height_is_max;

        [DataMember]
        public bool visible;
    }
}
