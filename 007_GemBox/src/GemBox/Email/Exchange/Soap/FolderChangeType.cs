/*
 * Names one folder by FolderId (Order 1) and the changes to apply to it in Updates (Order 2), and
 * declares the types namespace on the element itself.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class FolderChangeType : ComplexElement
    {

        public FolderChangeType()
        {

        }


        [Name("FolderId")]
        [Order(1)]
        public FolderIdType FolderId { get; set; }


        [Name("Updates")]
        [Order(2)]
        public ArrayOfFolderChangeDescriptionsType Updates { get; set; }
  
    }
}
