/*
 * Wraps one EmailAddressType as its Mailbox child; MessageType uses it for both Sender and From.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class SingleRecipientType : ComplexElement
    {

        public SingleRecipientType()
        {
        }


        [Name("Mailbox")]
        public EmailAddressType Mailbox { get; set; }

    }
}
