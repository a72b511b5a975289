/*
 * Identifies an extended property only through XML attributes and has no child elements. Each
 * setter stores its value in the inherited Attributes collection under a key equal to the property
 * name.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class PathToExtendedFieldType : ComplexElement
    {

        public PathToExtendedFieldType()
        {
            
        }


        /// <summary>
        /// The properties are write-only, so values can't be read back through them; read
        /// Attributes instead.
        /// </summary>
        public string DistinguishedPropertySetId
        {
            set { Attributes["DistinguishedPropertySetId"] = value; }
        }


        public string PropertyTag
        {
            set { Attributes["PropertyTag"] = value; }
        }


        public string PropertyName
        {
            set { Attributes["PropertyName"] = value; }
        }


        public string PropertyType
        {
            set { Attributes["PropertyType"] = value; }
        }
    }
}
