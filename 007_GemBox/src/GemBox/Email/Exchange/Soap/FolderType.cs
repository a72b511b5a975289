/*
 * Concrete BaseFolderType with no extra members, used as SetFolderFieldType's Folder child.
 */
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class FolderType : BaseFolderType
    {

        public FolderType()
        {

        }

    }
}
