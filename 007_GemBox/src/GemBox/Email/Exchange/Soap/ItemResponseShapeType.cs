/*
 * Selects the item data GetItem asks for: a BaseShape string ranked first and an
 * IncludeMimeContent flag ranked second.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class ItemResponseShapeType : ComplexElement
    {

        public ItemResponseShapeType()
        {

        }


        /// <summary>
        /// Exposed as DefaultShapeNamesType but written as the BaseShape element, so code sets it
        /// by the property name.
        /// </summary>
        [Name("BaseShape")]
        [Order(1)]
        public SimpleElement<string> DefaultShapeNamesType { get; set; }


        [Name("IncludeMimeContent")]
        [Order(2)]
        public SimpleElement<bool> IncludeMimeContent { get; set; }

  
    }
}
