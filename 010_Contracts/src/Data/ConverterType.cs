using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// type of a converter
    /// </summary>
    [DataContract]
    public enum ConverterType
    {
        /// <summary>
        /// User converter
        /// </summary>
        [EnumMember]
        User = 0,
        /// <summary>
        /// InBuilt Office to AutoVue PDF converter
        /// </summary>
        [EnumMember]
        InBuiltOfficeToPDF = 1,
        /// <summary>
        /// InBuilt DWG to AutoVue PDF converter
        /// </summary>
        [EnumMember]
        InBuiltDWGToPdf = 2,
        /// <summary>
        /// InBuilt Office to LINZTiff converter
        /// </summary>
        [EnumMember]
        InBuiltOfficeToLINZTiff = 3,
        /// <summary>
        /// InBuilt PDF to LINZTiff Converter
        /// </summary>
        [EnumMember]
        InBuiltPDFToLINZTiff = 4,
        /// <summary>
        /// InBuilt JPG to LINZTiff Converter
        /// </summary>
        [EnumMember]
        InBuiltJPGToLINZTiff = 5,
        /// <summary>
        /// InBuilt TXT to LINZTiff Converter
        /// </summary>
        [EnumMember]
        InBuiltTXTToLINZTiff = 6
    }
}
