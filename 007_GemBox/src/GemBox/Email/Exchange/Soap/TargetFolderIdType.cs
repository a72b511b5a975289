/*
 * Destination folder reference with two children, a FolderId ranked first and a
 * DistinguishedFolderId ranked second, both in the types namespace. Nothing here requires either
 * one to be set.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class TargetFolderIdType : ComplexElement
    {

        public TargetFolderIdType()
        {

        }


        [Name("FolderId")]
        [Order(1)]
        public FolderIdType FolderId { get; set; }


        [Name("DistinguishedFolderId")]
        [Order(2)]
        public DistinguishedFolderIdType DistinguishedFolderId { get; set; }
 
    }
}
