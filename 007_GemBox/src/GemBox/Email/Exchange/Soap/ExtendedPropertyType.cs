/*
 * Pairs an extended field path with a string value, with child elements defaulting to the types
 * namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class ExtendedPropertyType : ComplexElement
    {

        public ExtendedPropertyType()
        {

        }


        /// <summary>
        /// The path's identifying details go into XML attributes set by PathToExtendedFieldType,
        /// not into child elements.
        /// </summary>
        [Name("ExtendedFieldURI")]
        public PathToExtendedFieldType ExtendedFieldURI { get; set; }


        [Name("Value")]
        [Order(7)]
        public SimpleElement<string> Value { get; set; }



    }
}
