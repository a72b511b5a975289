/*
 * Header element named ExchangeImpersonation in the types namespace, wrapping a ConnectingSID;
 * EwsSoapHeader exposes it as its sole property.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Name("ExchangeImpersonation")]
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class ExchangeImpersonation : ComplexElement
    {

        public ExchangeImpersonation()
        {

        }


        public ConnectingSID ConnectingSID { get; set; }

    }
}
