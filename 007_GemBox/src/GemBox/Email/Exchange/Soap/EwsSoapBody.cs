/*
 * SOAP body subclass that holds one arbitrary Element as its content.
 */
using GemBox.Soap;


namespace GemBox.Email.Exchange.Soap
{
    class EwsSoapBody : SoapBody
    {

        public EwsSoapBody()
        {

        }


        public Element Element { get; set; }

    }
}
