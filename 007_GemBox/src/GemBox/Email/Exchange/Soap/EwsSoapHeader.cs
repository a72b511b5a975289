/*
 * SOAP header subclass whose only added content is an ExchangeImpersonation element.
 */
using GemBox.Soap;


namespace GemBox.Email.Exchange.Soap
{
    class EwsSoapHeader : SoapHeader
    {

        public EwsSoapHeader()
        {

        }


        public ExchangeImpersonation ExchangeImpersonation { get; set; }

    }
}
