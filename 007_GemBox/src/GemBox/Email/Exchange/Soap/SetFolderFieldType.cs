/*
 * Sets one folder field: FieldURI (Order 1) names the field and Folder (Order 2) carries the new
 * value inside a FolderType.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class SetFolderFieldType : ComplexElement
    {

        public SetFolderFieldType()
        {

        }


        [Name("FieldURI")]
        [Order(1)]
        public FieldURI FieldUri { get; set; }


        [Name("Folder")]
        [Order(2)]
        public FolderType Folder { get; set; }

    }
}
