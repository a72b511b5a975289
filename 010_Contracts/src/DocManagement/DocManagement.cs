// Document-management contracts (tables, references, document data) written from their callers in this part.
using Contracts.Data;
namespace Contracts.DocManagement
{
    
    [DataContract]
    [Serializable]
    public class DocTable
    {
        [DataMember] public List<DocTableRow> Rows = new List<DocTableRow>();
    }
    [DataContract]
    [Serializable]
    public class DocTableRow
    {
        [DataMember] public List<DocTableCell> Cells = new List<DocTableCell>();
    }
    [DataContract]
    [Serializable]
    public class DocTableCell
    {
        [DataMember] public List<DocTableCellItem> CellItems = new List<DocTableCellItem>();
    }
    /// <summary>One item of a table cell: its MIME type ("text/plain", a file link, or nested tables), content and file name.</summary>
    [DataContract]
    [Serializable]
    public class DocTableCellItem
    {
        [DataMember] public string Type;
        [DataMember] public string Content;
        [DataMember] public string FileName;
    }
    [DataContract]
    [Serializable]
    public class DocReference
    {
        [DataMember] public string file_path;
        [DataMember] public ReferenceMode ref_mode;
        public DocReference() { }
        public DocReference(string file_path, ReferenceMode ref_mode) { this.file_path = file_path; this.ref_mode = ref_mode; }
    }
    [DataContract]
    [Serializable]
    public class DocLayoutReference
    {
        [DataMember] public string SourceDrawingPath;
        [DataMember] public string LayoutName;
        [DataMember] public string SheetNumber;
        public DocLayoutReference() { }
        public DocLayoutReference(string source_drawing_path, string layout_name, string sheet_number) { SourceDrawingPath = source_drawing_path; LayoutName = layout_name; SheetNumber = sheet_number; }
    }
    [DataContract]
    [Serializable]
    public class DocType
    {
        [DataMember] public string extension;
        [DataMember] public string cosmetic_name;
        public DocType() { }
        public DocType(string extension, string cosmetic_name) { this.extension = extension; this.cosmetic_name = cosmetic_name; }
    }
    [DataContract]
    [Serializable]
    public class DocumentSpecificData
    {
    }
    [DataContract]
    [Serializable]
    public class EmailDocumentSpecificData : DocumentSpecificData
    {
        [DataMember] public string message_id;
        [DataMember] public List<string> references;
    }
    [DataContract]
    [Serializable]
    public class EmbeddedFileAttribute
    {
        [DataMember] public EntityID attribute_id;
        [DataMember] public string full_name;
        [DataMember] public string property;
        [DataMember] public string value;
        [DataMember] public string layout;
        [DataMember] public string block;
    }
    public interface IDocManager : IDisposable
    {
        bool CreateFile(string path, out string error);
        void BeginSave();
        void EndSave(string path);
        Contracts.Responses.OperationResponse Open(string name, string path, bool read_only, bool repair);
        List<string> GetPlaceHolders();
    }
}
