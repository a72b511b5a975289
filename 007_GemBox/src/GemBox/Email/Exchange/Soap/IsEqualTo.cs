/*
 * Equality search expression that compares the field named by FieldURI (Order 1) with the
 * FieldURIOrConstant operand (Order 2). RestrictionType holds it as its IsEqualTo child.
 */
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class IsEqualTo : SearchExpression
    {

        public IsEqualTo()
        {

        }


        [Name("FieldURI")]
        [Order(1)]
        public FieldURI FieldUri { get; set; }


        [Name("FieldURIOrConstant")]
        [Order(2)]
        public FieldURIOrConstant FieldUriOrConstant { get; set; }

    }
}
