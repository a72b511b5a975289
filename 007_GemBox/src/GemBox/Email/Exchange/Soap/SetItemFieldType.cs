/*
 * Item counterpart of SetFolderFieldType: FieldURI (Order 1) names the field and Message (Order 2)
 * carries the new value inside a MessageType.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class SetItemFieldType : ComplexElement
    {

        public SetItemFieldType()
        {

        }


        [Name("FieldURI")]
        [Order(1)]
        public FieldURI FieldUri { get; set; }


        [Name("Message")]
        [Order(2)]
        public MessageType Message { get; set; }

    }
}
