/*
 * Right-hand operand of an IsEqualTo comparison, holding a Constant child whose element defaults
 * to the types namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class FieldURIOrConstant : ComplexElement
    {

        public FieldURIOrConstant()
        {

        }


        [Name("Constant")]
        public Constant Constant { get; set; }

    }
}
