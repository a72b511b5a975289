using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Documen type
    /// </summary>	
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum DocumentType : int
    {
        /// <summary>
        /// AutoCAD drawing
        /// </summary>
        [EnumMember]
        DWG = 0,
        /// <summary>
        /// Microsoft Excel
        /// </summary>
        [EnumMember]
        Excel = 1,
        /// <summary>
        /// Microsoft Word
        /// </summary>
        [EnumMember]
        Word = 2,
        /// <summary>
        /// interpret a text file as a secretariat document - shown as graph properly in the SmartDocument browser
        /// </summary>
        [EnumMember]
        Text = 3,
        /// <summary>
        /// PDF
        /// </summary>
        [EnumMember]
        PDF = 4,
        /// <summary>
        /// MSG files (Outlook messages)
        /// </summary>
        [EnumMember]
        MSG = 5,
        /// <summary>
        /// Archive mapped word document (supports archivation and documen versions)
        /// </summary>
        [EnumMember]
        BinaryWord = 6,
        /// <summary>
        /// Archive mapped excel document (supports archivation and documen versions)
        /// </summary>
        [EnumMember]
        BinaryExcel = 7,
        /// <summary>
        /// Other unspecified file type
        /// </summary>
        [EnumMember]
        Other = 8,
        /// <summary>
        /// HTML documents
        /// </summary>
        [EnumMember]
        HTML = 9,
        /// <summary>
        /// XML
        /// </summary>
        [EnumMember]
        XML = 10,
        /// <summary>
        /// Camtasia Studio studio project - external files referenced in this file will be added in the linked category of files
        /// </summary>
        [EnumMember]
        CamtasiaProject = 11,
        /// <summary>
        /// any generic image format, PCX, TIF, JPG etc
        /// </summary>
        [EnumMember]
        GenericImage = 12,
        /// <summary>
        /// Values are explicit and sent over the wire, so an existing number must never be reused
        /// or changed; new types take the next free value, here 21.
        /// </summary>
        [EnumMember]
        MXInputFile = 13, //.MXIN
        /// <summary>
        /// .MXPX file
        /// </summary>
        [EnumMember]
        SWMMXPFile = 14,
        /// <summary>
        /// Value 15; the trailing note gives its file extension.
        /// </summary>
        [EnumMember]
        DST = 15,  // Businessing  .dst
        /// <summary>
        /// Value 16; the trailing note gives its file extension.
        /// </summary>
        [EnumMember]
        DWF = 16, // .DWF
        /// <summary>
        /// Value 17; the trailing note gives its file extension.
        /// </summary>
        [EnumMember]
        DGN = 17, // .DGN
        /// <summary>
        /// Value 18; the trailing note gives its file extension.
        /// </summary>
        [EnumMember]
        IFC = 18, // .IFC,

        /// <summary>
        /// Microsoft Visio
        /// </summary>
        [EnumMember]
        VSFX = 19, // .VSFX

        /// <summary>
        /// Microsoft PowerPoint
        /// </summary>
        [EnumMember]
        PPTX = 20, // .PPTX

        /// <summary>
        /// 2D drawing: the same as DWG.
        /// </summary>
        CAD_2D = DWG
    }
}
