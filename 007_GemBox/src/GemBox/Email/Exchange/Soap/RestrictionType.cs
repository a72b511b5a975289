/*
 * Search restriction whose one child is an IsEqualTo comparison, named IsEqualTo in the types
 * namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class RestrictionType : ComplexElement
    {

        public RestrictionType()
        {

        }


        [Name("IsEqualTo")]
        public IsEqualTo IsEqualTo { get; set; }

    }
}
