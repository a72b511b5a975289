/*
 * DOCX, XLSX, CSV or JSON output formats, valued 0 to 3.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
    public enum FormOutputType
    {
        [DataMember]
        DOCX,
        [DataMember]
        XLSX,
        [DataMember]
        CSV,
        [DataMember]
        JSON
    }
}
