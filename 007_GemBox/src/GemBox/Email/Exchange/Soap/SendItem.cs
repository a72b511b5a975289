/*
 * SendItem request in the messages namespace. Its single child, ItemIds, names the items to send
 * and defaults to the messages namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Name("SendItem")]
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    class SendItem : ComplexElement
    {

        public SendItem()
        {
        }


        [Name("ItemIds")]
        public ArrayOfBaseItemIdsType ItemIds { get; set; }

    }
}
