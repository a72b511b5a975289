/*
 * Rendered gadget content as HTML, with size and display options.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class GadgetData
    {
        [DataMember]
        public string html;

        /// <summary>
        /// Height and width default to -1, while the header and visibility default to shown.
        /// </summary>
        [DataMember]
        public int height = -1;

        [DataMember]
        public int width = -1;

        [DataMember]
        public bool show_header = true;

        [DataMember]
        public bool height_is_max;

        [DataMember]
        public bool visible = true;
    }
}
