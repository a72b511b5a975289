/*
 * Selects which folder data to return: a BaseShape string plus an AdditionalProperties list, both
 * defaulting to the types namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class FolderResponseShapeType : ComplexElement
    {

        public FolderResponseShapeType()
        {
        }


        /// <summary>
        /// The property is called DefaultShapeNamesType but is written as the BaseShape element.
        /// </summary>
        [Name("BaseShape")]
        public SimpleElement<string> DefaultShapeNamesType { get; set; }
  

        [Name("AdditionalProperties")]
        public AdditionalProperties AdditionalProperties { get; set; }
    
    }
}
