/*
 * Names one item by ItemId (Order 1) and the changes to apply to it in Updates (Order 2). It is
 * the item counterpart of FolderChangeType, with children defaulting to the types namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class ItemChangeType : ComplexElement
    {

        public ItemChangeType()
        {

        }


        [Name("ItemId")]
        [Order(1)]
        public ItemIdType ItemId { get; set; }


        [Name("Updates")]
        [Order(2)]
        public ArrayOfItemChangeDescriptionsType Updates { get; set; }

    }
}
