/*
 * UpdateFolder request in the messages namespace with one child, FolderChanges, which also
 * defaults to the messages namespace. FolderChangeType describes the changes for a single folder.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Name("UpdateFolder")]
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    class UpdateFolder : ComplexElement
    {

        public UpdateFolder()
        {
        }


        [Name("FolderChanges")]
        public ArrayOfFolderChangesType FolderChanges { get; set; }

    }
}
