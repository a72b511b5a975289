using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// type of file preview used by TeamConnect
    /// </summary>
    [DataContract]
    public enum FilePreviewType
    {
        /// <summary>
        /// preview invokes the integrated image viewer
        /// </summary>
        [EnumMember]
        Image,
        /// <summary>
        /// preview invokes the text viewer
        /// </summary>
        [EnumMember]
        Text,
        /// <summary>
        /// preview invokes the RTF viewer
        /// </summary>
        [EnumMember]
        RTF,
        /// <summary>
        /// preview invokes the HTLM viewer
        /// </summary>
        [EnumMember]
        HTML,
        /// <summary>
        /// preview invokes macro viewer
        /// </summary>
        [EnumMember]
        PPTX,
        /// <summary>
        /// none preview type enables TeamConnect to look for special preview markers inside the description and preserve the. For example the CAD preview marker &lt;zwcadpreviewmarker&gt; can be used to configure non-sdoffice based previews via
        /// standard TeamConnect preview functions.
        /// </summary>
        [EnumMember]
        None
    }
}
