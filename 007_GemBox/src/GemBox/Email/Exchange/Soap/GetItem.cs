/*
 * GetItem request in the messages namespace. ItemShape (Order 1) chooses which item data comes
 * back, and ItemIds (Order 2) lists the items. Both children default to the messages namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;

namespace GemBox.Email.Exchange.Soap
{
    [Name("GetItem")]
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    class GetItem : ComplexElement
    {

        public GetItem()
        {
        }


        [Name("ItemShape")]
        [Order(1)]
        public ItemResponseShapeType ItemShape { get; set; }


        [Name("ItemIds")]
        [Order(2)]
        public ArrayOfBaseItemIdsType ItemIds { get; set; }

    }
}
